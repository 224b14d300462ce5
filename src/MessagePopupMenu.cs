using System.Collections.Generic;
using UnityEngine;

public class MessagePopupMenu
{
    public static MessagePopupMenu instance; //Переменная экземпляра класса

    List<GUIObject> objects; //Список созданных элементов интерфейса
    List<Vector2> sizes; //Список размеров элементов
    List<Vector2> positions; //Список позиций элементов

    Actions.VoidVoid onEnd; //Коллбэк конца работы

    GUIObject black; //Подложка

    float allSize;
    /// <summary>
    /// Shows a title, a message and an Okay button. It grows in on open and shrinks out on close.
    /// </summary>
    public MessagePopupMenu(string title, string text, Actions.VoidVoid _onEnd = null, float deltaLayer = 0) //Конструктор класса
    {
        objects = new List<GUIObject>(); //Инициализируем список созданных элементов интерфейса
        sizes = new List<Vector2>();//Инициализируем список размеров элементов
        positions = new List<Vector2>();//Инициализируем список позиций элементов

        instance = this; //Присваиваем переменной экземпляра класса экземпляр класса

        onEnd = _onEnd; //Устнаавливаем callback окончания жизни экзмепляра

        // The sign is flipped, so every layer below ends up as base + the caller's deltaLayer.
        deltaLayer *= -1;

        SlideController slide = new SlideController(0, 0, SlideController.Mode.ReadOnly, 3);

        // The backdrop is kept out of objects, so Scale never shrinks or moves it. It is placed
        // once at the camera position.
        black = new GUIImageAlpha("Textures/Black", -1.1f - deltaLayer, new Vector2(0, 0) + CameraController.cameraPosition, new Vector2(CameraController.widthInMeters, CameraController.heightInMeters), true, false);
        black.color = new Color(1, 1, 1, 0);
        black.isClickable = true;
        objects.Add(new GUIImage("Textures/Interface/AchievmentMenu/Background", -1f - deltaLayer, new Vector2(0, 0), new Vector2(-1, -1), true)); //Фон

        GUIText header = new GUIText(title, -0.4f - deltaLayer, new Vector2(0, 10), new Vector2(0.4f, 0.4f), GUIText.FontName.Font5, false); //Текст заголовка
        objects.Add(header); //Добавляем его в список созданных элементов

        Vector2 textPos = new Vector2(0f, 1f);
        GUIText messageText = new GUIText(text, -0.4f - deltaLayer, textPos, new Vector2(0.2f, 0.2f), GUIText.FontName.Font5, false, TextAnchor.MiddleCenter); //Текст
        messageText.textColor = new Color(0.19f, 0.21f, 0.21f, 1f);
        objects.Add(messageText); //Добавляем его в список созданных элементов

        Vector2 okayPos = new Vector2(0f, -8f);
        GUIText okayText = new GUIText("Okay", -0.4f - deltaLayer, okayPos + new Vector2(0, 0.35f), new Vector2(0.3f, 0.3f), GUIText.FontName.Font5, false); //Текст
        okayText.textColor = new Color(0.19f, 0.21f, 0.21f, 1f);
        objects.Add(okayText); //Добавляем его в список созданных элементов

        GUIButton okay = new GUIButton("Textures/Interface/Buttons/GreenButton", -0.6f - deltaLayer, okayPos, new Vector2(8, 4f), true, null, null, null, null); //Кнопка закрытия сообщения
        okay.OnButtonDown = () =>
        {
            okayText.positionInMeters += new Vector2(0f, -0.2f);
            okay.textureName = "Textures/Interface/Buttons/GreenButtonPushed";
        };
        okay.OnButtonUp = () =>
        {
            // This resets to an absolute point that includes the camera offset, matching where
            // Scale puts it at full size. A relative undo is not used.
            okayText.positionInMeters = okayPos + new Vector2(0, 0.35f) + CameraController.cameraPosition;
            okay.textureName = "Textures/Interface/Buttons/GreenButton";
        };
        okay.OnClick = () =>
        {
            Destroy();
        };
        objects.Add(okay); //Добавляем ее в список созданных элементов
        foreach (GUIObject obj in objects)
        {
            sizes.Add(obj.sizeInMeters);
            positions.Add(obj.positionInMeters);
        }

        allSize = 0;
        bool isScaled = false; //указывает, изменяются сейчас размеры или нет

        Scale(0); //Обнуляем размер

        UpdateController.AddFixedUpdatable("MessagePopupMenu", (f) =>
        {
            allSize += f * 2; //Увеличиваем переменную текущего размера
            if (!isScaled) //Если размеры еще изменяются
            {
                if (allSize > 1) //Если текущий размер больше 1
                { 
                    allSize = 1f;
                    isScaled = true;
                }

                Scale(allSize); //Человечно изменяем размер
            }
            // Backdrop alpha is capped at 0.7, so the scene underneath stays visible.
            black.color = new Color(1, 1, 1, Mathf.Min(allSize * 0.7f, 0.7f));
        });
    }

    void Scale(float allSizes)
    {
        for (int i = 0; i < objects.Count; i++) //Проходим по всем созданным элементам интерфейса
        {
            objects[i].sizeInMeters = sizes[i] * allSizes; //Устанавливаем размер в соответствии с modifier'ом
            // Cached positions are camera-relative, and the camera offset is added back every
            // call. The popup follows the camera while animating.
            objects[i].positionInMeters = positions[i] * allSizes + CameraController.cameraPosition;
        }
    }

    public void Destroy()
    {
        // allSize keeps increasing after the grow finishes. Clamping it makes the shrink start
        // from full size without a delay.
        allSize = Mathf.Min(allSize, 1);
        Scale(allSize);
        // Taps during the shrink land on the backdrop, so Okay cannot close the popup twice.
        foreach (GUIObject obj in objects)
        {
            obj.isClickable = false;
        }
        // The instance is cleared and onEnd runs immediately. The elements stay on screen until
        // the shrink finishes.
        instance = null;
        if (onEnd != null)
        {
            onEnd();
        }
        UpdateController.RemoveFixedUpdatable("MessagePopupMenu");

        // A separate key is used so that removing "MessagePopupMenu" above does not cancel this
        // shrink.
        UpdateController.AddFixedUpdatable("MessagePopupMenuDestroying",
        (f) =>
        {
            allSize -= f * 2;
            // Elements are destroyed only once the scale reaches zero. After that this updater
            // removes itself.
            if (allSize <= 0)
            {
                foreach (GUIObject obj in objects) //Проходим по всем созданным элементам интерфейса
                {
                    obj.Destroy(); //Уничтожаем их
                }
                black.Destroy();
                UpdateController.RemoveFixedUpdatable("MessagePopupMenuDestroying");
            }
            else
            {
                Scale(allSize);
                black.color = new Color(1, 1, 1, allSize * 0.7f);
            }
        });
    }
}
