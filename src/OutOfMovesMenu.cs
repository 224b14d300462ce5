/*
 * Shows a popup offering more moves when the player is out of them: paying cost coins, or watching
 * a rewarded video when the ads controller allows one, runs onFirstAction, while the exit button
 * runs onEnd. The constructor builds the widgets, records each one's full-scale size and position
 * in lists parallel to objects, and registers a fixed-update callback. That callback grows allSize
 * from 0 to 1, scaling the widgets out from the camera position and fading in the black backdrop.
 * Destroy swaps that callback for one that shrinks allSize back to 0 and then destroys the widgets
 * and backdrop. The static instance refers to the open popup until Destroy runs.
 */
using System.Collections.Generic;
using UnityEngine;

public class OutOfMovesMenu
{
    /// <summary>
    /// cost is the coin price shown on the buy button and taken by it. onFirstAction runs after a
    /// paid purchase or a rewarded video, and _onEnd runs only when the popup is closed with the
    /// exit button. deltaLayer offsets the draw layers: most widgets subtract it, and the bank menu
    /// opened from here sits at 10 - deltaLayer.
    /// </summary>
    public OutOfMovesMenu(int cost, Actions.VoidVoid onFirstAction = null, Actions.VoidVoid _onEnd = null, float deltaLayer = 0f)
    {
        this.objects = new List<GUIObject>();
        this.sizes = new List<Vector2>();
        this.positions = new List<Vector2>();
        OutOfMovesMenu.instance = this;
        this.onEnd = _onEnd;
        new SlideController(0f, 0f, SlideController.Mode.ReadOnly, 3);
        // The backdrop covers the whole camera view and is clickable. It is kept out of objects,
        // so Scale never resizes it and only its alpha animates.
        this.black = new GUIImageAlpha("Textures/Black", -1.1f + deltaLayer, new Vector2(0f, 0f), new Vector2(CameraController.widthInMeters, CameraController.heightInMeters), true, false);
        this.black.color = new Color(1f, 1f, 1f, 0f);
        this.black.isClickable = true;
        this.objects.Add(new GUIImage("Textures/Interface/AfterWinMenu/Window", -1f - deltaLayer, new Vector2(0f, 0f), new Vector2(-1f, -1f), true));
        this.objects.Add(new GUIImage("Textures/Interface/Options/Panel", -0.6f - deltaLayer, new Vector2(0f, 2.5f), new Vector2(10f, 8f), true));
        GUIText moneyText = new GUIText(Settings.money.ToString(), -0.4f - deltaLayer, new Vector2(0f, -11.08f), new Vector2(0.3f, 0.3f), GUIText.FontName.Font5, false, TextAnchor.MiddleCenter, false);
        moneyText.textColor = new Color(0.19f, 0.21f, 0.21f, 1f);
        GUIText continueText = new GUIText("Continue?", -0.4f - deltaLayer, new Vector2(0.4f, 12.75f), new Vector2(0.4f, 0.4f), GUIText.FontName.Font5, false, TextAnchor.MiddleCenter, false);
        GUIText yourMovesAreOverText = new GUIText("You are out of moves!", -0.4f - deltaLayer, new Vector2(0f, 8.25f), new Vector2(0.2f, 0.2f), GUIText.FontName.Font5, false, TextAnchor.MiddleCenter, false);
        yourMovesAreOverText.textColor = new Color(0.19f, 0.21f, 0.21f, 1f);
        GUIText moveAwardSum = new GUIText("+" + Settings.buyMovesAward.ToString(), -0.4f - deltaLayer, new Vector2(-0.9f, 3.25f), new Vector2(0.6f, 0.6f), GUIText.FontName.Font5, false, TextAnchor.MiddleCenter, false);
        moveAwardSum.textColor = new Color(0.19f, 0.21f, 0.21f, 1f);
        GUIText moveAwardLabel = new GUIText("moves", -0.4f - deltaLayer, new Vector2(0f, 0.8f), new Vector2(0.3f, 0.3f), GUIText.FontName.Font5, false, TextAnchor.MiddleCenter, false);
        moveAwardLabel.textColor = new Color(0.19f, 0.21f, 0.21f, 1f);
        this.objects.Add(moneyText);
        this.objects.Add(continueText);
        this.objects.Add(yourMovesAreOverText);
        this.objects.Add(moveAwardSum);
        this.objects.Add(moveAwardLabel);
        // The video offer is added only when the ads controller allows a second-chance video; the
        // same check at buyX decides where the buy button sits.
        if (AdsControllerNew.instance.CanShow2ndChanceVideo())
        {
            float videoX = -3.9f;
            float videoY = -5.3f;
            GUIText videoText = new GUIText("Free", -0.4f + deltaLayer, new Vector2(-2.5f, videoY), new Vector2(0.25f, 0.25f), GUIText.FontName.Font5, false, TextAnchor.MiddleCenter, false);
            videoText.textColor = new Color(0.19f, 0.21f, 0.21f, 1f);
            GUIImage adImage = new GUIImage("Textures/Interface/Buttons/WatchVid", -0.5f + deltaLayer, new Vector2(-5.5f, videoY), new Vector2(3f, 3f), true);
            GUIButton videoButton = new GUIButton("Textures/Interface/Buttons/OrangeButton", -0.6f + deltaLayer, new Vector2(videoX, videoY), new Vector2(7f, 4.75f), true, null, null, null, null);
            // Pressed look: the icon drops from the resting y of -5.3 to -5.5, the label drops by
            // 0.2 and the texture swaps. OnButtonUp puts all three back.
            videoButton.OnButtonDown = delegate ()
            {
                adImage.positionInMeters = new Vector2(-5.5f, -5.5f);
                videoText.positionInMeters += new Vector2(0f, -0.2f);
                videoButton.textureName = "Textures/Interface/Buttons/OrangeButtonPushed";
            };
            videoButton.OnButtonUp = delegate ()
            {
                adImage.positionInMeters = new Vector2(-5.5f, videoY);
                videoText.positionInMeters = new Vector2(-2.5f, videoY);
                videoButton.textureName = "Textures/Interface/Buttons/OrangeButton";
            };
            videoButton.OnClick = delegate ()
            {
                AdsControllerNew.instance.Show2ndChanceVideo(delegate (int result)
                {
                    // Only a positive result grants the moves; any other result leaves the popup
                    // open.
                    if (result > 0)
                    {
                        if (onFirstAction != null)
                        {
                            onFirstAction();
                        }
                        // Destroy(false) skips onEnd, because the level continues through
                        // onFirstAction. The video widgets are destroyed at once and dropped from
                        // objects, sizes and positions, so the fade-out does not destroy them a
                        // second time and the rest keep their own sizes.
                        this.Destroy(false);
                        videoText.Destroy();
                        videoButton.Destroy();
                        // Each index is looked up before objects.Remove, so sizes and positions
                        // lose the same slot as objects and the three lists stay aligned for
                        // Scale.
                        this.sizes.RemoveAt(this.objects.IndexOf(videoText));
                        this.positions.RemoveAt(this.objects.IndexOf(videoText));
                        this.objects.Remove(videoText);
                        this.sizes.RemoveAt(this.objects.IndexOf(videoButton));
                        this.positions.RemoveAt(this.objects.IndexOf(videoButton));
                        this.objects.Remove(videoButton);
                    }
                });
            };
            this.objects.Add(videoText);
            this.objects.Add(adImage);
            this.objects.Add(videoButton);
        }
        GUIImage coin1Image = new GUIImage("Textures/Interface/Achievments/Coin", -0.4f - deltaLayer, new Vector2(-3.5f, -11f), new Vector2(2.25f, 2.25f), true);
        this.objects.Add(coin1Image);
        GUIButton bank = new GUIButton("Textures/Interface/Buttons/Bank", -0.5f - deltaLayer, new Vector2(3.5f, -11f), new Vector2(2.5f, 2.5f), true, null, null, null, null);
        bank.OnClick = delegate ()
        {
            // The callback rewrites moneyText from Settings.money, so a balance changed in the
            // bank shows here.
            new BankMenu(delegate ()
            {
                moneyText.text = Settings.money.ToString();
            }, null, 10f - deltaLayer);
        };
        bank.OnButtonDown = delegate ()
        {
            bank.texture = (ResourcesController.LoadIgnore("Textures/Interface/Buttons/BankPushed") as Texture);
        };
        bank.OnButtonUp = delegate ()
        {
            bank.texture = (ResourcesController.LoadIgnore("Textures/Interface/Buttons/Bank") as Texture);
        };
        this.objects.Add(bank);
        // With the video offer present, the buy button sits at x 3.9 beside it; otherwise it is
        // centred at 0. The cost text then lands at 4.3 or 0.4 and its coin at 5.6 or 1.7.
        float buyX = (!AdsControllerNew.instance.CanShow2ndChanceVideo()) ? 0f : 3.9f;
        float buyY = -5.3f;
        GUIText costText = new GUIText(cost.ToString(), -0.4f - deltaLayer, new Vector2(buyX + 0.4f, buyY), new Vector2(0.3f, 0.3f), GUIText.FontName.Font5, false, TextAnchor.MiddleRight, false);
        costText.textColor = new Color(0.19f, 0.21f, 0.21f, 1f);
        GUIImage coin2Image = new GUIImage("Textures/Interface/Achievments/Coin", -0.4f - deltaLayer, new Vector2(buyX + 1.7f, buyY), new Vector2(2.25f, 2.25f), true);
        GUIButton buy = new GUIButton("Textures/Interface/Buttons/GreenButton", -0.6f - deltaLayer, new Vector2(buyX, buyY), new Vector2(7f, 4.75f), true, null, null, null, null);
        buy.OnButtonDown = delegate ()
        {
            coin2Image.positionInMeters = new Vector2(buyX + 1.7f, -5.5f);
            costText.positionInMeters += new Vector2(0f, -0.2f);
            buy.textureName = "Textures/Interface/Buttons/GreenButtonPushed";
        };
        buy.OnButtonUp = delegate ()
        {
            coin2Image.positionInMeters = new Vector2(buyX + 1.7f, buyY);
            costText.positionInMeters = new Vector2(buyX + 0.4f, buyY) + CameraController.cameraPosition;
            buy.textureName = "Textures/Interface/Buttons/GreenButton";
        };
        buy.OnClick = delegate ()
        {
            // With too few coins the bank opens instead and the popup stays up, so the player can
            // buy again once the balance is refreshed.
            if (Settings.money < cost)
            {
                new BankMenu(delegate ()
                {
                    moneyText.text = Settings.money.ToString();
                }, null, 10f - deltaLayer);
            }
            else
            {
                // Coins are taken before onFirstAction runs. Destroy(false) then skips onEnd,
                // which only the exit button triggers.
                Settings.money -= cost;
                if (onFirstAction != null)
                {
                    onFirstAction();
                }
                this.Destroy(false);
            }
        };
        GUIButton back = new GUIButton("Textures/Interface/Buttons/exitButton", -0.7f - deltaLayer, new Vector2(8f, 11f), new Vector2(2.5f, 2.5f), true, null, null, null, null);
        back.OnButtonDown = delegate ()
        {
            back.textureName = "Textures/Interface/Buttons/exitButtonPushed";
        };
        back.OnButtonUp = delegate ()
        {
            back.textureName = "Textures/Interface/Buttons/exitButton";
        };
        back.OnClick = delegate ()
        {
            // Only this path passes true, so onEnd runs just when the player declines the offer.
            this.Destroy(true);
        };
        this.objects.Add(costText);
        this.objects.Add(coin2Image);
        this.objects.Add(buy);
        this.objects.Add(back);
        this.objects.Add(new GUIImage("Textures/Interface/Options/Panel", -0.6f - deltaLayer, new Vector2(0f, -11.03f), new Vector2(-1f, -1f), true));
        // Full-scale values are recorded only after every widget exists. Index i of sizes and
        // positions belongs to objects[i]; Scale and the video removal both rely on this.
        foreach (GUIObject guiobject in this.objects)
        {
            this.sizes.Add(guiobject.sizeInMeters);
            this.positions.Add(guiobject.positionInMeters);
        }
        this.allSize = 0f;
        bool isScaled = false;
        // Scale(0) collapses every widget onto the camera position before the first step, so the
        // popup grows out from there.
        this.Scale(0f);
        UpdateController.AddFixedUpdatable("OutOfMovesMenu", delegate (float f)
        {
            // allSize rises by twice each step's f, so the popup reaches full size once the f
            // values sum to 0.5. After the clamp, isScaled stops the rescaling, but allSize keeps
            // growing past 1. The backdrop alpha is capped at 0.7.
            this.allSize += f * 2f;
            if (!isScaled)
            {
                if (this.allSize > 1f)
                {
                    this.allSize = 1f;
                    isScaled = true;
                }
                this.Scale(this.allSize);
            }
            this.black.color = new Color(1f, 1f, 1f, Mathf.Min(this.allSize * 0.7f, 0.7f));
        });
    }

    private void Scale(float allSizes)
    {
        for (int i = 0; i < this.objects.Count; i++)
        {
            // Each stored size and position is multiplied by the factor, and the camera position
            // is then added. At 0.5, every widget is half size and halfway toward the camera
            // position.
            this.objects[i].sizeInMeters = this.sizes[i] * allSizes;
            this.objects[i].positionInMeters = this.positions[i] * allSizes + CameraController.cameraPosition;
        }
    }

    public void Destroy(bool wasBack = true)
    {
        // allSize can exceed 1 while the popup is open. Without this clamp, a value of 3 would
        // leave the widgets frozen for several steps before the shrink became visible.
        this.allSize = Mathf.Min(this.allSize, 1f);
        this.Scale(this.allSize);
        // Taps during the shrink land on the backdrop, so no button can close the popup twice.
        foreach (GUIObject guiobject in this.objects)
        {
            guiobject.isClickable = false;
        }
        // Cleared at once rather than after the shrink, so instance is already null while the
        // closing animation plays.
        OutOfMovesMenu.instance = null;
        if (this.onEnd != null && wasBack)
        {
            this.onEnd();
        }
        // The opening callback must go first, since both callbacks would otherwise change allSize
        // on every step.
        UpdateController.RemoveFixedUpdatable("OutOfMovesMenu");
        UpdateController.AddFixedUpdatable("OutOfMovesMenuDestroying", delegate (float f)
        {
            this.allSize -= f * 2f;
            // Widgets and the backdrop are destroyed only once allSize reaches 0, and this
            // callback then unregisters itself.
            if (this.allSize <= 0f)
            {
                foreach (GUIObject guiobject in this.objects)
                {
                    guiobject.Destroy();
                }
                this.black.Destroy();
                UpdateController.RemoveFixedUpdatable("OutOfMovesMenuDestroying");
            }
            else
            {
                this.Scale(this.allSize);
                this.black.color = new Color(1f, 1f, 1f, this.allSize * 0.7f);
            }
        });
    }

    public static OutOfMovesMenu instance;

    /// <summary>
    /// Every widget that scales with the popup; all of them are destroyed together when the shrink
    /// ends.
    /// </summary>
    private List<GUIObject> objects;

    /// <summary>
    /// Full-scale sizes captured in the constructor, in the same order as objects.
    /// </summary>
    private List<Vector2> sizes;

    /// <summary>
    /// Full-scale positions captured in the constructor, in the same order as objects; Scale adds
    /// the camera position to them.
    /// </summary>
    private List<Vector2> positions;

    /// <summary>
    /// Called by Destroy only when wasBack is true.
    /// </summary>
    private Actions.VoidVoid onEnd;

    private GUIObject black;

    /// <summary>
    /// Current scale factor, shared by the opening and closing callbacks: 0 is collapsed and 1 is
    /// full size.
    /// </summary>
    private float allSize;
}
