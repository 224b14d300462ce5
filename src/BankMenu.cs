/*
 * Builds the bank window's objects and records each one's full size and its offset from the
 * camera. A fixed-update callback then grows the objects from zero toward those values and fades
 * in a dark backdrop. The three lists stay index-aligned so Scale can set object i from entry i,
 * and RemoveObject keeps them aligned. Closing calls onEnd at once, clears the static instance and
 * swaps the growing callback for a shrinking one. When the scale reaches zero, the shrinking
 * callback destroys every object and the backdrop.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The coin bank: the balance, a free-coins video while the ads allow one, and a back button. It grows in
/// on open and shrinks out on close.
/// </summary>
public class BankMenu
{
    /// <summary>
    /// Set by the constructor and cleared as soon as Destroy starts, so it is already null while
    /// the window shrinks.
    /// </summary>
    public static BankMenu instance;

    List<GUIObject> objects = new List<GUIObject>();
    List<Vector2> sizes = new List<Vector2>();
    List<Vector2> positions = new List<Vector2>();

    Actions.VoidVoid onEnd;

    /// <summary>
    /// Kept out of objects so Scale never resizes it; it always covers the full view, and only its
    /// alpha follows allSize.
    /// </summary>
    GUIObject black;

    /// <summary>
    /// The scale factor, from 0 up; it rises by 2 per second of fixed time, so with 0.02 steps it
    /// reaches 1 after 25 ticks.
    /// </summary>
    float allSize;

    public BankMenu(Actions.VoidVoid onMoneyChange = null, Actions.VoidVoid _onEnd = null, float deltaLayer = 0)
    {
        instance = this;
        onEnd = _onEnd;

        // As in the other windows, every layer below ends up as base + the caller's deltaLayer.
        deltaLayer *= -1;

        // The lowest layer of the window. Being clickable but not a button, it takes taps that
        // miss the window, so nothing behind the bank reacts.
        black = new GUIImageAlpha("Textures/Black", -1.1f - deltaLayer, new Vector2(0, 0) + CameraController.cameraPosition, new Vector2(CameraController.widthInMeters, CameraController.heightInMeters), true, false);
        black.color = new Color(1, 1, 1, 0);
        black.isClickable = true;

        // A size of (-1, -1) takes the texture's pixel size at 60 pixels per meter.
        objects.Add(new GUIImage("Textures/Interface/AchievmentMenu/Background", -1f - deltaLayer, new Vector2(0, 0), new Vector2(-1, -1), true));
        objects.Add(new GUIText("Bank", -0.4f - deltaLayer, new Vector2(0, 10), new Vector2(0.4f, 0.4f), GUIText.FontName.Font5, false));

        objects.Add(new GUIImage("Textures/Interface/Options/Panel", -0.6f - deltaLayer, new Vector2(0, 3), new Vector2(10, 3.5f), true));
        objects.Add(new GUIImage("Textures/Interface/Achievments/Coin", -0.4f - deltaLayer, new Vector2(-3, 3), new Vector2(2.25f, 2.25f), true));
        // The balance is read once here; afterwards only the reward callback updates it.
        GUIText moneyText = new GUIText(Settings.money.ToString(), -0.4f - deltaLayer, new Vector2(0.5f, 3), new Vector2(0.3f, 0.3f), GUIText.FontName.Font5, true);
        moneyText.textColor = new Color(0.19f, 0.21f, 0.21f, 1f);
        objects.Add(moneyText);

        if (AdsControllerNew.instance.CanShowCoinsVideo())
        {
            float videoY = -3f;
            GUIText videoText = new GUIText("Free", -0.4f - deltaLayer, new Vector2(1.4f, videoY), new Vector2(0.25f, 0.25f), GUIText.FontName.Font5, false);
            videoText.textColor = new Color(0.19f, 0.21f, 0.21f, 1f);
            GUIImage adImage = new GUIImage("Textures/Interface/Buttons/WatchVid", -0.5f - deltaLayer, new Vector2(-1.6f, videoY), new Vector2(3f, 3f), true);
            GUIButton video = new GUIButton("Textures/Interface/Buttons/OrangeButton", -0.6f - deltaLayer, new Vector2(0, videoY), new Vector2(7f, 4.75f), true);
            video.OnButtonDown = () =>
            {
                // The label dips 0.2 on press. Release restores its exact position instead of
                // adding 0.2 back, so repeated presses cannot drift it.
                videoText.positionInMeters += new Vector2(0f, -0.2f);
                video.textureName = "Textures/Interface/Buttons/OrangeButtonPushed";
            };
            video.OnButtonUp = () =>
            {
                videoText.positionInMeters = new Vector2(1.4f, videoY) + CameraController.cameraPosition;
                video.textureName = "Textures/Interface/Buttons/OrangeButton";
            };
            video.OnClick = () =>
            {
                AdsControllerNew.instance.ShowCoinsVideo((reward) =>
                {
                    // Only a positive reward changes the money, the label and onMoneyChange; a
                    // zero or negative one leaves all three alone.
                    if (reward > 0)
                    {
                        Settings.money += reward;
                        moneyText.text = Settings.money.ToString();
                        if (onMoneyChange != null)
                        {
                            onMoneyChange();
                        }
                    }
                });
                // The video is offered once an hour, so its button goes once it is used.
                RemoveObject(videoText);
                RemoveObject(adImage);
                RemoveObject(video);
            };
            objects.Add(videoText);
            objects.Add(adImage);
            objects.Add(video);
        }

        GUIButton back = new GUIButton("Textures/Interface/Buttons/exitButton", -0.7f - deltaLayer, new Vector2(7.5f, 10f), new Vector2(2.5f, 2.5f), true);
        back.OnButtonDown = () =>
        {
            back.textureName = "Textures/Interface/Buttons/exitButtonPushed";
        };
        back.OnButtonUp = () =>
        {
            back.textureName = "Textures/Interface/Buttons/exitButton";
        };
        back.OnClick = () =>
        {
            Destroy();
        };
        objects.Add(back);

        // The recorded positions are the camera-relative offsets given to the constructors, which
        // Scale scales before adding the camera position.
        foreach (GUIObject obj in objects)
        {
            sizes.Add(obj.sizeInMeters);
            positions.Add(obj.positionInMeters);
        }

        allSize = 0;
        bool isScaled = false;

        // Collapses everything to size zero at the view's centre before the first tick, so the
        // window starts from nothing.
        Scale(0);

        // "BankMenu" is the key that InventoryMenu grows under, so the bank uses its own.
        UpdateController.AddFixedUpdatable("BankMenuOpening", (f) =>
        {
            // This keeps running after the cap, so allSize passes 1 while the window stays open;
            // Destroy caps it again.
            allSize += f * 2;
            if (!isScaled)
            {
                if (allSize > 1)
                {
                    allSize = 1f;
                    isScaled = true;
                }

                Scale(allSize);
            }
            // At allSize 0.5 the backdrop alpha is 0.35; it holds at 0.7 from allSize 1 on.
            black.color = new Color(1, 1, 1, Mathf.Min(allSize * 0.7f, 0.7f));
        });
    }

    /// <summary>
    /// Each object moves toward the camera centre in proportion: an offset of (0, 10) at scale 0.5
    /// lands at (0, 5).
    /// </summary>
    void Scale(float allSizes)
    {
        for (int i = 0; i < objects.Count; i++)
        {
            objects[i].sizeInMeters = sizes[i] * allSizes;
            objects[i].positionInMeters = positions[i] * allSizes + CameraController.cameraPosition;
        }
    }

    // Keeps the three lists index-aligned, as Scale needs them.
    void RemoveObject(GUIObject obj)
    {
        // obj must be in objects; otherwise IndexOf gives -1 and RemoveAt throws.
        int i = objects.IndexOf(obj);
        objects.RemoveAt(i);
        sizes.RemoveAt(i);
        positions.RemoveAt(i);
        obj.Destroy();
    }

    public void Destroy()
    {
        // Without this cap, a window open for 3 seconds would have allSize near 6 and would sit
        // full-size for 2.5 seconds before shrinking.
        allSize = Mathf.Min(allSize, 1);
        Scale(allSize);
        // Taps during the shrink land on the backdrop, so back cannot close the bank twice.
        foreach (GUIObject obj in objects)
        {
            obj.isClickable = false;
        }
        instance = null;
        if (onEnd != null)
        {
            onEnd();
        }
        // Removing the growing callback stops it pushing the scale back up while the shrink runs.
        UpdateController.RemoveFixedUpdatable("BankMenuOpening");

        UpdateController.AddFixedUpdatable("BankMenuDestroying",
        (f) =>
        {
            // The shrink runs at the same rate as the growth, so from 1 it takes half a second of
            // fixed time.
            allSize -= f * 2;
            if (allSize <= 0)
            {
                foreach (GUIObject obj in objects)
                {
                    obj.Destroy();
                }
                black.Destroy();
                // UpdateController iterates over a copy of its keys, so the callback may remove
                // itself mid-tick.
                UpdateController.RemoveFixedUpdatable("BankMenuDestroying");
            }
            else
            {
                Scale(allSize);
                black.color = new Color(1, 1, 1, allSize * 0.7f);
            }
        });
    }
}
