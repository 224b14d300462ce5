using System.Collections.Generic;
using UnityEngine;

//Менюшка хранилища ресурсов
public class InventoryMenu
{
    /// <summary>
    /// Holds the most recently constructed menu; Destroy sets it back to null.
    /// </summary>
    public static InventoryMenu instance; //Переменная экземпляра класса

    List<GUIObject> objects; //Список созданных элементов интерфейса
    List<Vector2> sizes; //Список размеров элементов
    List<Vector2> positions; //Список позиций элементов

    Actions.VoidVoid onEnd;

    GUIText moneyText;
    List<GUIText> skillCountTexts; //Список текстов, показывающих количество скиллов

    /// <summary>
    /// Builds the boosters window. It opens at scale 0 and grows to full size on fixed updates.
    /// deltaLayer offsets every layer so the window can stack over other menus.
    /// </summary>
    public InventoryMenu(Actions.VoidVoid onMoneyChange = null, Actions.VoidVoid _onEnd = null, float deltaLayer = 0)
    {
        objects = new List<GUIObject>();
        sizes = new List<Vector2>();
        positions = new List<Vector2>();
        skillCountTexts = new List<GUIText>();

        onEnd = _onEnd; //Устнаавливаем callback окончания жизни экзмепляра

        instance = this; //Присваиваем переменной экземпляра класса экземпляр класса

        //Подложка
        GUIImageAlpha black = new GUIImageAlpha("Textures/Black", -1.2f + deltaLayer, new Vector2(0, 0), new Vector2(CameraController.widthInMeters, CameraController.heightInMeters), true, false);
        black.color = new Color(1, 1, 1, 0);
        // Clickable so taps on the backdrop land on it rather than on whatever is underneath.
        black.isClickable = true;
        objects.Add(black);

        objects.Add(new GUIImage("Textures/Interface/Inventory/Window", -1.1f + deltaLayer, new Vector2(0, 0), new Vector2(-1, -1), true)); //Фон
        objects.Add(new GUIImage("Textures/Interface/Gameplay/Skill1", -0.6f + deltaLayer, new Vector2(-4.2f, 4.7f), new Vector2(6.5f, 3.25f), true)); //Иконка скилла 1
        objects.Add(new GUIImage("Textures/Interface/Gameplay/Skill2", -0.6f + deltaLayer, new Vector2(-4.2f, -0.30f), new Vector2(6.5f, 3.25f), true)); //Иконка скилла 2
        objects.Add(new GUIImage("Textures/Interface/Gameplay/Skill3", -0.6f + deltaLayer, new Vector2(-4.2f, -5.2f), new Vector2(6.5f, 3.25f), true)); //Иконка скилла 3

        GUIText header = new GUIText("Boosters", -0.4f + deltaLayer, new Vector2(0, 12.5f), new Vector2(0.4f, 0.4f), GUIText.FontName.Font5, false); //Текст заголовка
        objects.Add(header);

        GUIButton back = new GUIButton("Textures/Interface/Buttons/exitButton", -1f + deltaLayer, new Vector2(8f, 11f), new Vector2(2.5f, 2.5f), true, null, null, null, null); //Кнопка выхода
        back.OnButtonDown = () =>
        {
            back.textureName = "Textures/Interface/Buttons/exitButtonPushed"; //Меняем текстуру кнопки
        };
        back.OnButtonUp = () =>
        {
            back.textureName = "Textures/Interface/Buttons/exitButton"; //Меняем текстуру кнопки
        };
        back.OnClick = () =>
        {
            Destroy(); //Уничтожаем текущий экзепмпляр класса
        };
        objects.Add(back);

        moneyText = new GUIText(Settings.money.ToString(), -0.5f + deltaLayer, new Vector2(0, -11f), new Vector2(0.3f, 0.3f), GUIText.FontName.Font5, true); //Формируем текст, показывающий количество монет у игрока
        moneyText.textColor = new Color(0.19f, 0.21f, 0.21f, 1f);
        objects.Add(new GUIImage("Textures/Interface/Options/Panel", -0.6f + deltaLayer, new Vector2(0, -11.03f), new Vector2(-1, -1), true));
        objects.Add(moneyText); //Добавляем его в список созданных элементов
        GUIImage coin = new GUIImage("Textures/Interface/Achievments/Coin", -0.4f + deltaLayer, new Vector2(-3.5f, -11), new Vector2(2.25f, 2.25f), true); //Формируем иконку монет
        objects.Add(coin); //Добавляем её в список созданных элементов
        GUIButton bank = new GUIButton("Textures/Interface/Buttons/Bank", -0.5f + deltaLayer, new Vector2(3.5f, -11f), new Vector2(2.5f, 2.5f), true, null, null, null, null); //Кнопка вызова банка
        bank.OnClick = () =>
        {
            // The bank is placed 10 layers away so it stacks over this window.
            float bankDeltaLayer = 10f + deltaLayer;
            new BankMenu(() =>
                {
                    // The bank callback only refreshes the coin label here; the three skill counts
                    // are left as they are.
                    moneyText.text = Settings.money.ToString(); //Обновляем текст монет                    
                }
                , null, bankDeltaLayer); //Создаем BankMenu
        };
        bank.OnButtonDown = () =>
        {
            bank.texture = ResourcesController.LoadIgnore("Textures/Interface/Buttons/BankPushed") as Texture; //Меняем текстуру кнопки
        };
        bank.OnButtonUp = () =>
        {
            bank.texture = ResourcesController.LoadIgnore("Textures/Interface/Buttons/Bank") as Texture; //Меняем текстуру кнопки
        };
        objects.Add(bank); //Добавляем её в список созданных элементов

        // Row prices: 90, 50 and 140 coins. Row index 0..2 maps to the skill key
        // "Skill1".."Skill3".
        CreateLine(onMoneyChange, 0, Settings.GetText("Skill1BuyDescription"), 90, " x1", deltaLayer); //Заполняем строку первого скилла
        CreateLine(onMoneyChange, 1, Settings.GetText("Skill2BuyDescription"), 50, " x1", deltaLayer);//Заполняем строку второго скилла
        CreateLine(onMoneyChange, 2, Settings.GetText("Skill3BuyDescription"), 140, " x1", deltaLayer);//Заполняем строку третьего скилла

        // Sizes and positions are cached only after every element is added, including all
        // CreateLine rows. Scale pairs objects[i] with sizes[i], so anything added later has no
        // cached entry.
        foreach (GUIObject obj in objects)
        {
            sizes.Add(obj.sizeInMeters); //Кешируем изначальный размер
            positions.Add(obj.positionInMeters); //Кешируем изначальную позицию
        }

        float allSize = 0f; //Инициализиуем переменную текущего размера
        bool isScaled = false; //указывает, изменяются сейчас размеры или нет
        // Start at scale 0 so the first frame does not flash the full-size window.
        Scale(0f); //Обнуляем размер

        // Registered under the key "InventoryMenu". Destroy removes it with the same string, so the
        // two must match.
        UpdateController.AddFixedUpdatable("InventoryMenu", (f) =>
        {
            // Scale grows by 2 per unit of f, so it reaches full size once f sums to 0.5.
            allSize += f * 2f; //Увеличиваем переменную текущего размера
            if (!isScaled) //Если размеры еще изменяются
            {
                // Clamp to exactly 1 so the last Scale call restores the cached sizes and
                // positions.
                if (allSize > 1f) //Если текущий размер больше 1
                {
                    allSize = 1f;
                    isScaled = true;
                }
                Scale(allSize); //Человечно изменяем размер
            }
            // Scale shrinks objects[0] along with everything else. Resetting it each tick keeps
            // the backdrop full-screen while the window grows.
            black.sizeInMeters = sizes[0];
            // Alpha follows allSize, which keeps rising after the scaling stops.
            black.color = new Color(1f, 1f, 1f, allSize);
        });
    }

    /// <summary>
    /// Multiplies cached size and position by the factor, so elements collapse toward the origin.
    /// At 0.5, an icon at (-4.2, 4.7) sits at (-2.1, 2.35).
    /// </summary>
    void Scale(float allSizes)
    {
        for (int i = 0; i < objects.Count; i++) //Проходим по всем созданным элементам интерфейса
        {
            objects[i].sizeInMeters = sizes[i] * allSizes; //Устанавливаем размер в соответствии с modifier'ом
            objects[i].positionInMeters = positions[i] * allSizes;
        }
    }

    /// <summary>
    /// Adds one booster row: panel, owned count, price, coin icon and buy button. Rows are spaced
    /// 4.92 apart, counting down from the top.
    /// </summary>
    void CreateLine(Actions.VoidVoid onMoneyChange, int number, string description, int moneyToSpend, string currency, float deltaLayer)
    {
        // deltaY for rows 0, 1, 2 is 7, 2.08 and -2.84. The panel centre (-2.18 + deltaY) then
        // lands at 4.82, -0.1 and -5.02, beside the skill icons.
        float deltaY = 7 - number * 4.92f;

        objects.Add(new GUIImage("Textures/Interface/Options/Panel", -0.7f + deltaLayer, new Vector2(0, -2.18f + deltaY), new Vector2(16, 5.2f), true)); //Панель

        GUIText skillCount = new GUIText(Settings.GetText("x") + Settings.GetSkillCount("Skill" + (number + 1).ToString()), -0.5f + deltaLayer, new Vector2(-1.35f, -2f + deltaY), new Vector2(0.3f, 0.3f), GUIText.FontName.Font5, true, TextAnchor.MiddleLeft); //Формируем текст, показывающий количество скиллов у игрока
        skillCount.textColor = new Color(0.19f, 0.21f, 0.21f, 1f);
        // The index in skillCountTexts equals number, which the buy handler relies on.
        skillCountTexts.Add(skillCount);
        objects.Add(skillCount); //Добавляем его в список созданных элементов

        GUIText toSpend = new GUIText(moneyToSpend.ToString(), -0.5f + deltaLayer, new Vector2(4.6f, -2.06f + deltaY), new Vector2(0.3f, 0.3f), GUIText.FontName.Font5, false, TextAnchor.MiddleRight); //Количество монет
        toSpend.textColor = new Color(0.19f, 0.21f, 0.21f, 1f);
        objects.Add(toSpend);

        GUIImage coin = new GUIImage("Textures/Interface/Achievments/Coin", -0.4f + deltaLayer, new Vector2(5.7f, -2.02f + deltaY), new Vector2(2f, 2f), true); //Иконка монет

        GUIButton buy = new GUIButton("Textures/Interface/Buttons/GreenButton", -0.6f + deltaLayer, new Vector2(4.2f, -2.18f + deltaY), new Vector2(5.7f, 3.5f), true, null, null, null, null); //Кнопка покупки
        buy.OnClick = () =>
        {
            // Nothing happens when coins are short. The balance never goes below zero through this
            // button.
            if (Settings.money >= moneyToSpend) //Если у нас достаточно денег для покупки
            {
                Settings.money -= moneyToSpend; //Списываем со счета сумму покупки
                moneyText.text = Settings.money.ToString(); //Обновляем текст монет
                // Coins are deducted before the skill count is added.
                Settings.AddSkillCount("Skill" + (number + 1).ToString(), 1); //Увеличиваем на одно количество доступных скиллов
                skillCountTexts[number].text = Settings.GetText("x") + Settings.GetSkillCount("Skill" + (number + 1).ToString()); //Обновляем текст, показывающий количество доступных скиллов                
                if (onMoneyChange != null) //Если onMoneyChange - не пустышка
                {
                    onMoneyChange(); //Вызываем callback изменения монет
                }
                string skillName = "Skill" + (number + 1).ToString(); //Формируем имя скилла
                if (number == 0) skillName = "Hint"; //Переименуем скилл 1 в намек
                if (number == 1) skillName = "Shuffle"; //Переименовываем скилл 2 в перемешку
                if (number == 2) skillName = "Bomb"; //Переименовываем скилл 3 в бомбу
                // The analytics entry is logged under the "Skill1".."Skill3" key, with the price
                // as the amount.
                AnalyticsController.instance.LogTransaction(moneyToSpend, "Skill" + (number + 1).ToString(), "Booster", 1); //Устанавливаем транзакцию в аналитику
            }
        };
        buy.OnButtonDown = () =>
        {
            // While the button is pressed, the price and coin icon move down with the button art.
            // OnButtonUp restores the same offsets.
            toSpend.positionInMeters = new Vector2(4.6f, -2.14f + deltaY);
            coin.positionInMeters = new Vector2(5.7f, -2.14f + deltaY);
            buy.textureName = "Textures/Interface/Buttons/GreenButtonPushed";
        };
        buy.OnButtonUp = () =>
        {
            toSpend.positionInMeters = new Vector2(4.6f, -2.06f + deltaY);
            coin.positionInMeters = new Vector2(5.7f, -2.02f + deltaY);
            buy.textureName = "Textures/Interface/Buttons/GreenButton";
        };
        objects.Add(buy); //Добавляем её в список созданных элементов
        // The coin icon is added after the buy button, so it follows the button in objects and in
        // the cached lists.
        objects.Add(coin); //Добавляем её в список созданных элементов
    }

    /// <summary>
    /// Destroys all elements at once, with no shrink animation. onEnd runs before the updater is
    /// removed.
    /// </summary>
    public void Destroy() //Вызов уничтожения экземпляра класса
    {
        foreach (GUIObject obj in objects) //Проходим по всем созданным элементам интерфейса
        {
            obj.Destroy(); //Уничтожаем их
        }

        if (onEnd != null) //Если onEnd - не пустышка
        {
            onEnd(); //Вызываем callback конца работы
        }

        // Without this the grow callback keeps running and writes to destroyed elements.
        UpdateController.RemoveFixedUpdatable("InventoryMenu"); //Удаляем обновляемую функцию InventoryMenu

        instance = null; //Обнуляем переменную экземпляра класса
    }
}
