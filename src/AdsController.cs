/*
 * Keeps the newest instance in a static field; construction and Show only log messages, and Show
 * stores its callback in onEnd.
 */
using UnityEngine;

public class AdsController {
    public static AdsController instance = null;
    public Actions.VoidVoid onEnd;
    public AdsController() {
        instance = this;
        RequestInterstitial();
    }

    private void RequestInterstitial() {
        Debug.Log ("RequestInterstitial");
    }

    public void Show(Actions.VoidVoid _onEnd) {
        onEnd = _onEnd;
        Debug.Log ("TryShow");
    }
}
