// Stand-in for the deltaDNA SDK (DeltaDNA): a small collect service that keeps each recorded event and prints it as JSON; nothing is sent.
using System;
using System.Collections.Generic;
using System.Text.Json;

namespace DeltaDNA
{
    public class Logger
    {
        public enum Level { DEBUG, INFO, WARNING, ERROR }
    }

    public class Product
    {
        public List<Dictionary<string, object>> items { get; } = new List<Dictionary<string, object>>();
        public List<Dictionary<string, object>> virtualCurrencies { get; } = new List<Dictionary<string, object>>();
        public Dictionary<string, object> realCurrency { get; private set; }

        public Product AddItem(string name, string type, int amount)
        {
            items.Add(new Dictionary<string, object> { { "itemName", name }, { "itemType", type }, { "itemAmount", amount } });
            return this;
        }

        public Product AddVirtualCurrency(string name, string type, int amount)
        {
            virtualCurrencies.Add(new Dictionary<string, object> { { "virtualCurrencyName", name }, { "virtualCurrencyType", type }, { "virtualCurrencyAmount", amount } });
            return this;
        }

        public Product SetRealCurrency(string type, int amount)
        {
            realCurrency = new Dictionary<string, object> { { "realCurrencyType", type }, { "realCurrencyAmount", amount } };
            return this;
        }
    }

    public class GameEvent
    {
        public string eventName { get; }
        public Dictionary<string, object> eventParams { get; } = new Dictionary<string, object>();

        public GameEvent(string name) { eventName = name; }

        public GameEvent AddParam(string key, object value)
        {
            eventParams[key] = value;
            return this;
        }
    }

    public class DDNA
    {
        public static DDNA Instance { get; } = new DDNA();

        public Logger.Level loggingLevel { get; private set; }
        public string ClientVersion { get; set; }
        public string environmentKey { get; private set; }
        public string collectUrl { get; private set; }
        public string engageUrl { get; private set; }
        public string userId { get; private set; }

        // Every recorded event, oldest first.
        public List<GameEvent> events { get; } = new List<GameEvent>();

        public void SetLoggingLevel(Logger.Level level) { loggingLevel = level; }

        /// <summary>
        /// Only keeps the four values here; the SDK also starts a session and records its own
        /// start-up events, so those never appear in events.
        /// </summary>
        public void StartSDK(string environmentKey, string collectUrl, string engageUrl, string userId)
        {
            this.environmentKey = environmentKey;
            this.collectUrl = collectUrl;
            this.engageUrl = engageUrl;
            this.userId = userId;
        }

        public void RecordEvent(GameEvent gameEvent)
        {
            events.Add(gameEvent);
            Console.WriteLine(JsonSerializer.Serialize(gameEvent));
        }
    }
}
