/*
 * Shows a single letter tile as a GUI button whose texture is a per-language font atlas, with the
 * glyph picked by shifting the texture offset. The letter's type selects which atlas variant is
 * used. Its coolness level can add a ring of coloured arrow images around the tile, switching the
 * type to Special while the ring is shown. The arrows follow the tile when positionInMeters is
 * set. Destroy removes the ring before giving the tile's object back through GamePullController
 * and unregistering it from GUIController.
 */
using System.Collections.Generic;
using UnityEngine;

public class GUILetter : GUIButton {
    GameObject coolLetterEffect;
    #region Mechanics
    /// <summary>
    /// originalType is the type restored by RemoveCoolEffect, because CreateCoolEffect overwrites
    /// type with Special.
    /// </summary>
    public Type type, originalType;
    public int _coolness = 0;
    private string _letter;

    public enum Type {
        Standart = 0,
        Ice = 1,
        Legend = 2,
        Special = 3,
    }

    /// <summary>
    /// Passing false skips all setup and leaves gameObject and animation unset, so the letter has
    /// no scene object until something else assigns one.
    /// </summary>
    public GUILetter(bool make = true) : base(false) {
        if (!make) return;

        coolLetterEffect = null;
        gameObject = GamePullController.CreateLetter();
        animation = new ObjectAnimation(gameObject, false);
        type = Type.Standart;
        originalType = type;
        SetTexture();
        GUIController.Add(gameObject, this);
    }
    public GUILetter(Type _type) : base(false) {
        coolLetterEffect = null;
        gameObject = GamePullController.CreateLetter();
        animation = new ObjectAnimation(gameObject, false);
        type = _type;
        originalType = type;
        SetTexture();
        GUIController.Add(gameObject, this);
    }
    /// <summary>
    /// Unlike the other constructors, this one uses the given texture name instead of calling
    /// SetTexture, creates no animation, and places the tile through whichever of the four edge
    /// offsets are non-null.
    /// </summary>
    public GUILetter(string _texture,
        float? leftPos, float? topPos,
        float? rightPos, float? botPos,
        float widthInPixels, float heightInPixels,
        float _layer = 0f,
        bool _useScale = false,
        string _letter = "Z") : base(true) {
        coolLetterEffect = null;
        gameObject = GamePullController.CreateLetter();
        layer = _layer;
        useScale = _useScale;
        textureName = _texture;
        sizeInPixels = new Vector2(widthInPixels, heightInPixels);
        if (leftPos != null)
            left = leftPos;
        if (topPos != null)
            top = topPos;
        if (rightPos != null)
            right = rightPos;
        if (botPos != null)
            bottom = botPos;
        // Assigning through the letter property also moves the atlas offset to the glyph, so
        // gameObject must already exist here.
        letter = _letter;
        GUIController.Add(gameObject, this);
    }

    /// <summary>
    /// Each access loads the atlas for the current Settings.language and returns null for a
    /// language without a case. The four getters below follow the same pattern.
    /// </summary>
    public static Texture standartTexture {
        get {
            switch (Settings.language) {
                case Settings.Language.English: {
                        return ResourcesController.Load("Textures/FontEnNormal", false) as Texture;
                    }
                case Settings.Language.Russian: {
                        return ResourcesController.Load("Textures/FontRuNormal", false) as Texture;
                    }
            }
            return null;
        }
    }
    public static Texture selectedTexture {
        get {
            switch (Settings.language) {
                case Settings.Language.English: {
                        return ResourcesController.Load("Textures/FontEnSelected", false) as Texture;
                    }
                case Settings.Language.Russian: {
                        return ResourcesController.Load("Textures/FontRuSelected", false) as Texture;
                    }
            }
            return null;
        }
    }
    public static Texture iceTexture {
        get {
            switch (Settings.language) {
                case Settings.Language.English: {
                        return ResourcesController.Load("Textures/FontEnIce", false) as Texture;
                    }
                case Settings.Language.Russian: {
                        return ResourcesController.Load("Textures/FontRuIce", false) as Texture;
                    }
            }
            return null;
        }
    }
    public static Texture legendTexture {
        get {
            switch (Settings.language) {
                case Settings.Language.English: {
                        return ResourcesController.Load("Textures/FontEnLegend", false) as Texture;
                    }
                case Settings.Language.Russian: {
                        return ResourcesController.Load("Textures/FontRuLegend", false) as Texture;
                    }
            }
            return null;
        }
    }
    public static Texture specialTexture {
        get {
            switch (Settings.language) {
                case Settings.Language.English: {
                        return ResourcesController.Load("Textures/FontEnSpecial", false) as Texture;
                    }
                case Settings.Language.Russian: {
                        return ResourcesController.Load("Textures/FontRuSpecial", false) as Texture;
                    }
            }
            return null;
        }
    }
    /// <summary>
    /// Only assigns the texture; the glyph offset set by the letter property is left as it was.
    /// </summary>
    public void SetTexture() {
        switch (type) {
            case Type.Standart: {
                    texture = standartTexture;
                    break;
                }
            case Type.Ice: {
                    texture = iceTexture;
                    break;
                }
            case Type.Legend: {
                    texture = legendTexture;
                    break;
                }
            case Type.Special: {
                    texture = specialTexture;
                    break;
                }
        }
    }

    /// <summary>
    /// Values below 4 remove the ring. 4 gives 2 white arrows, 5 gives 4 green ones, and 6 or more
    /// gives 8 red ones, since any value above 6 is clamped to the level-6 effect.
    /// </summary>
    public int coolness {
        get { return _coolness; }
        set {
            _coolness = value;
            if (_coolness < 4) RemoveCoolEffect();
            else {
                if (_coolness == 4) CreateCoolEffect(4, new Color(1f, 1f, 1f));
                else if (_coolness == 5) CreateCoolEffect(5, new Color(0f, 1f, 0f));
                else if (_coolness >= 6) CreateCoolEffect(6, new Color(1f, 0f, 0f));
            }
        }
    }
    private List<GUIObject> coolArrows = new List<GUIObject>();
    /// <summary>
    /// Returns null and records nothing if GetSpecialTileArrow supplies no image, so the ring can
    /// end up with fewer arrows than its level asks for.
    /// </summary>
    private GUIObject CreateCoolArrow(float _layer, Vector2 _pos, Vector2 _size, float _r) {
        GUIImage arrow = GameController.instance.GetSpecialTileArrow();

        if (arrow == null) return null;

        arrow.sizeInMeters = _size;
        arrow.layer = _layer;
        arrow.positionInMeters = _pos;
        arrow.rotation = _r;

        coolArrows.Add(arrow);
        return arrow;
    }
    /// <summary>
    /// Arrows sit half a layer above the letter, at 1.5 m steps from its centre. For example, a
    /// tile at (2, 3) with coolness 5 gets arrows at (3.5, 3) rotated 0, (0.5, 3) rotated 180, (2,
    /// 4.5) rotated 90 and (2, 1.5) rotated 270.
    /// </summary>
    public void CreateCoolEffect(int coolness, Color color) {
        // Clearing first keeps arrows from piling up when coolness changes from one level above 3
        // to another. It also resets type to originalType, which is then overridden below.
        RemoveCoolEffect();

        float _layer = layer + 0.5f;
        Vector2 _size = new Vector2(1f, 1f);
        Vector2 _pos = positionInMeters;
        float distance = 1.5f;

        if (coolness >= 4) {
            CreateCoolArrow(_layer, 
                new Vector2(
                    _pos.x + distance, 
                    _pos.y), _size, 0f);
            CreateCoolArrow(_layer, 
                new Vector2(
                    _pos.x - distance,
                    _pos.y), _size, 180f);
        }
        if (coolness >= 5) {
            CreateCoolArrow(_layer,
                new Vector2(
                    _pos.x,
                    _pos.y + distance), _size, 90f);
            CreateCoolArrow(_layer,
                new Vector2(
                    _pos.x,
                    _pos.y - distance), _size, 270f);
        }
        if (coolness >= 6) {
            CreateCoolArrow(_layer,
                new Vector2(
                    _pos.x + distance,
                    _pos.y + distance), _size, 45f);
            CreateCoolArrow(_layer,
                new Vector2(
                    _pos.x + distance,
                    _pos.y - distance), _size, -45f);
            CreateCoolArrow(_layer,
                new Vector2(
                    _pos.x - distance,
                    _pos.y + distance), _size, 135f);
            CreateCoolArrow(_layer,
                new Vector2(
                    _pos.x - distance,
                    _pos.y - distance), _size, -135f);
        }

        // Colour is applied after placement, so only arrows actually obtained are tinted.
        foreach (GUIObject arrow in coolArrows)
            arrow.color = color;

        type = Type.Special;
        SetTexture();
    }
    /// <summary>
    /// Arrows are not destroyed; each is moved to (1000, 1000), out of the way, and then dropped
    /// from the list.
    /// </summary>
    public void RemoveCoolEffect() {
        if (coolLetterEffect != null)
            GamePullController.DestroyCoolEffect(coolLetterEffect);

        foreach(GUIObject arrow in coolArrows) {
            arrow.positionInMeters = new Vector2(1000f, 1000f);
        }
        coolArrows.Clear();

        type = originalType;
        // The null check lets this run on a letter built with make = false, which has no object to
        // texture.
        if (gameObject != null) SetTexture();
    }

    #endregion

    #region Position & rotation
    public Vector2 positionInMeters {
        get {
            // The GUI plane is world X/Z, so the 2D y coordinate is read from the transform's z.
            Vector3 pos = gameObject.transform.position;
            return new Vector2(
                pos.x,
                pos.z);
        }
        set {
            // The deltas must be taken before the transform moves. Arrows are then shifted by the
            // same amount, which keeps their offsets around the tile instead of snapping them to
            // the new centre.
            float deltaX = value.x - gameObject.transform.position.x;
            float deltaY = value.y - gameObject.transform.position.z;
            
            // Height is the global GUI layer plus this tile's own layer. The effect object, when
            // present, sits 0.5 below it.
            gameObject.transform.position = new Vector3(value.x, GUIController.layer + layer, value.y);
            if (coolLetterEffect != null)
                coolLetterEffect.transform.position = new Vector3(value.x, GUIController.layer + layer - 0.5f, value.y);
            
            foreach(GUIObject arrow in coolArrows) {
                Vector3 pos = arrow.gameObject.transform.position;
                arrow.gameObject.transform.position = new Vector3(
                    pos.x + deltaX,
                    pos.y,
                    pos.z + deltaY);
            }
        }
    }
    #endregion

    #region Letter
    /// <summary>
    /// Languages without a case leave the texture offset unchanged.
    /// </summary>
    void SetLetter(string letter) {
        switch (Settings.language) {
            case Settings.Language.English: {
                    SetLetterEnglish(letter);
                    break;
                }
            case Settings.Language.Russian: {
                    SetLetterRussian(letter);
                    break;
                }
        }
    }
    /// <summary>
    /// The atlas is an 8×8 grid of 0.125-sized cells, filled row by row from the top. Index 26 is
    /// the hyphen and 27 is ё. For example, "c" gives index 2 and offset (0.25, 0.875). The string
    /// must be non-empty, because letter[0] is read first.
    /// </summary>
    void SetLetterEnglish(string letter) {
        int pos = letter[0] - 'a';
        if (letter[0] == 'ё') pos = 27;
        if (letter == "-") pos = 26;
        gameObject.GetComponent<Renderer>().material.SetTextureOffset("_MainTex", new Vector2(0.125f * (pos % 8), 0.125f * (7 - (pos / 8))));
    }
    void SetLetterRussian(string letter) {
        // Indices above 5 are pushed up by one so that cell 6 can hold ё. For example, "ж" gives
        // raw index 6, which becomes 7 with offset (0.875, 0.875). The hyphen goes to index 33,
        // which gives offset (0.125, 0.375).
        int pos = letter[0] - 'а';
        if (pos > 5) pos++;
        if (letter[0] == 'ё') pos = 6;
        if (letter == "-") pos = 33;
        gameObject.GetComponent<Renderer>().material.SetTextureOffset("_MainTex", new Vector2(0.125f * (pos % 8), 0.125f * (7 - (pos / 8))));
    }
    public string letter {
        get {
            return _letter;
        }
        set {
            _letter = value;
            SetLetter(_letter);
        }
    }
    #endregion

    #region Destroying
    /// <summary>
    /// RemoveCoolEffect must run while gameObject is still set so the texture reset succeeds. The
    /// object is nulled last, after GUIController.Remove has used it as the key.
    /// </summary>
    public override void Destroy() {
        RemoveCoolEffect();
        GamePullController.DestroyLetter(gameObject);
        if (animation != null) animation.Destroy();
        GUIController.Remove(gameObject, this);
        gameObject = null;
    }
    #endregion
}
