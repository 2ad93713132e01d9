/*
 * Copies sprite settings between a stage's scene objects and their ColorlessSprite config entries,
 * in both directions. The Build methods read a CustomUIObjectController's SpriteRenderer and local
 * transform into the config object, while ApplyStage, ProcessImage and ProcessImages push config
 * sprites into the scene through SetupController. Each lookup goes through FindObjectOrSelf, a
 * depth-first search that matches on part of an object's name, so layers are found by the markers
 * in the constants plus an index suffix. ProcessImages grows the midground layers from the "_0"
 * prototype to one layer per sprite using BuildArtLayers.
 */
using System;
using System.Text.RegularExpressions;
 
using UnityEngine;

/// <summary>
/// handles linking the data (from the ScriptableObject config) and the GameObjects
/// </summary>
public static class AdventureQuestStageBuilder
{
    /// <summary>
    /// Name fragments for FindObjectOrSelf, which tests with Contains, so any object whose name
    /// includes the text counts as a match.
    /// </summary>
    private const string BACKGROUND = "Background-CustomUISprite";
    private const string FOREGROUND = "Foreground-CustomUISprite";
    private const string NODES = "Nodes";

    /// <summary>
    /// Reads the background layer's current look into config.StageBackground; a stage with no
    /// matching object is left alone, and the result is true in every case.
    /// </summary>
    public static bool BuildStage(GameObject stage, AdventureQuestUIStageConfig config)
    {
        Transform background = FindObjectOrSelf(stage.transform, BACKGROUND);
        if (background != null)
        {
            BuildImage(background, config.StageBackground);
        }
        return true;
    }

    /// <summary>
    /// The reverse of BuildStage: pushes config.StageBackground onto the scene background through
    /// ProcessImage. A null stage or a null background sprite is skipped, and the method returns
    /// true regardless.
    /// </summary>
    public static bool ApplyStage(GameObject stage, AdventureQuestUIStageConfig config)
    {
        if (stage != null)
        {
            Transform background = FindObjectOrSelf(stage.transform, BACKGROUND);
            if (background != null && config.StageBackground != null)
            {
                ProcessImage(background, config.StageBackground);
            }
        }

        return true;
    }

    /// <summary>
    /// Uses the first CustomUIObjectController at or below parent and writes its renderer's sprite
    /// and enabled flag, plus its local position, Euler rotation and scale, into the given sprite
    /// object.
    /// </summary>
    private static void BuildImage(Transform parent, ColorlessSprite sprite)
    {
        CustomUIObjectController controller = parent.GetComponentInChildren<CustomUIObjectController>();
        SpriteRenderer renderer = controller.GetComponent<SpriteRenderer>();
        if (renderer != null && sprite != null)
        {
            sprite.Image.Image = renderer.sprite;
            sprite.Visibility.Show = renderer.enabled;
            sprite.Position.Offset = controller.transform.localPosition;
            sprite.Rotation.Rotation = controller.transform.localRotation.eulerAngles;
            sprite.Scale.Scale = controller.transform.localScale;
        }
    }

    /// <summary>
    /// Fills a fresh ColorlessSprite from the layer's controller the same way BuildImage does.
    /// </summary>
    private static void CreateNewImage(Transform parent)
    {
        ColorlessSprite sprite = new ColorlessSprite();
        CustomUIObjectController controller = parent.GetComponentInChildren<CustomUIObjectController>();
        SpriteRenderer renderer = controller.GetComponent<SpriteRenderer>();
        sprite.Image.Image = renderer.sprite;
        sprite.Visibility.Show = renderer.enabled;
        sprite.Position.Offset = controller.transform.localPosition;
        sprite.Rotation.Rotation = controller.transform.localRotation.eulerAngles;
        sprite.Scale.Scale = controller.transform.localScale;
    }

    /// <summary>
    /// Hands the config sprite to the first controller under parent; "main" and the empty string go
    /// to SetupController as given.
    /// </summary>
    private static void ProcessImage(Transform parent, ColorlessSprite sprite)
    {
        CustomUIObjectController controller = parent.GetComponentInChildren<CustomUIObjectController>();
        controller.SetupController(sprite, "main", string.Empty);
    }

    /// <summary>
    /// Runs i from 0 to childCount-1 and finds each layer by its "_i" name anywhere under
    /// container, not by child position. An index with a sprite entry reads the layer into that
    /// entry; an index past sprites.Length goes to CreateNewImage only when the layer's renderer
    /// already holds a sprite.
    /// </summary>
    private static void BuildImages(Transform container, ColorlessSprite[] sprites)
    {
        int childCount = container.childCount;
        for (int i = 0; i < childCount; i++)
        {
            string layerName = string.Format("MidgroundImage-CustomUISprite_{0}", i);
            Transform art = FindObjectOrSelf(container, layerName);
            if (sprites.Length > i && art != null)
            {
                // just update the results
                ColorlessSprite sprite = sprites[i];
                BuildImage(art, sprite);
            }
            else if (art != null && ShouldCreateNewImage(art))
            {
                CreateNewImage(art);
            }
        }
    }

    private static void BuildFromObjectToRoundel(Transform container, StageRoundelUIConfig roundelConfig)
    {
        string findObjMatchStr = "\\d+(?=_)"; // matches "1" in "1_WAY", etc
        Regex re = new Regex(findObjMatchStr);
        // The regex takes the digits that come before an underscore in the parent's name, so a
        // parent named "2_WAY" leads to a search for "Character_2", whose look is then read into
        // roundelConfig.RoundelCharacter.
        Match match = re.Match(container.parent.name);
        string character = string.Format("Character_{0}", match.Value);

        Transform roundel = FindObjectOrSelf(container, character);
        if (roundel != null)
        {
            BuildFromRoundel(roundel.gameObject, roundelConfig.RoundelCharacter);
        }
    }

    /// <summary>
    /// True only when the layer has a controller whose SpriteRenderer currently holds a sprite; a
    /// null layer or a layer without a controller gives false.
    /// </summary>
    private static bool ShouldCreateNewImage(Transform layer)
    {
        if (layer != null && layer.GetComponentInChildren<CustomUIObjectController>() != null)
        {
            CustomUIObjectController controller = layer.GetComponentInChildren<CustomUIObjectController>();
            SpriteRenderer renderer = controller.GetComponent<SpriteRenderer>();
            return renderer.sprite != null;
        }
        return false;
    }

    private static void ProcessImages(Transform container, ColorlessSprite[] sprites)
    {
        // build an array of results to find out how many art layers are required
        int childCount = sprites.Length;
        // The "_0" layer is the prototype. With one or more sprites it is reused as layer 0 and
        // cloned for the rest, so three sprites give layers _0, _1 and _2, set up from sprites[0],
        // sprites[1] and sprites[2]. With no sprites the prototype itself is destroyed, which
        // Unity carries out at the end of the frame.
        Transform prototype = FindObjectOrSelf(container, "MidgroundImage-CustomUISprite_0");
        if (childCount >= 1)
        {
            Transform[] artLayers = BuildArtLayers(prototype, childCount); 
            for (int i = 0; i < childCount; i++)
            {
                Transform art = artLayers[i];
                ColorlessSprite sprite = sprites[i];
                ProcessImage(art, sprite);                
            }
        } 
        else
        {
            UnityEngine.Object.Destroy(prototype.gameObject);    
        }
    }

    /// <summary>
    /// This uses the prototype art layer to create the group of art layers we need for stage art
    /// </summary>
    private static Transform[] BuildArtLayers(Transform prototype, int count)
    {
        Transform parent = prototype.parent;
        Transform[] layers = new Transform[count];
        // The prototype fills slot 0 and only indices 1 to count-1 are cloned, so a count of 1
        // returns just the prototype.
        layers.SetValue(prototype, 0);  

        string protoObjName = prototype.name;
        // Keeps the name up to the first underscore, so "MidgroundImage-CustomUISprite_0" gives
        // clones named "MidgroundImage-CustomUISprite_1", "_2" and so on. The name must contain
        // '_', because IndexOf returns -1 otherwise and Substring throws.
        int lastDashIndex = protoObjName.IndexOf('_');
        
        for (int i = 1; i < count; i++)
        {
            // Clones start at the prototype's world position and rotation, and SetParent keeps
            // that world placement while attaching them under the prototype's parent.
            GameObject layer = (GameObject)GameObject.Instantiate(prototype.gameObject, prototype.position, prototype.rotation);
            layer.transform.SetParent(parent);
            layer.name = protoObjName.Substring(0, lastDashIndex) + string.Format("_{0}", i);
            layers.SetValue(layer.transform, i);
        }

        return layers;
    }

    // A simple recursive search to find an obj with string name being contained in the obj name
    private static Transform FindObjectOrSelf(Transform root, string obj)
    {
        // Pre-order and depth-first: root is tested before its children, and the first match in
        // child order wins. A search for "..._1" can therefore return a "..._12" object if that
        // one is reached first. Returns null when nothing matches.
        if (root.name.Contains(obj))
        {
            return root;
        }

        for (int i = 0; i < root.childCount; i++)
        {
            Transform search = FindObjectOrSelf(root.GetChild(i), obj);
            if (search != null)
            {
                return search;
            }
        }

        return null;
    }

    /// <summary>
    /// Works like BuildImage but reads the controller on roundelContainer itself rather than one in
    /// its children, and leaves the sprite's visibility unchanged.
    /// </summary>
    public static void BuildFromRoundel(GameObject roundelContainer, ColorlessSprite sprite)
    {
        CustomUIObjectController controller = roundelContainer.GetComponent<CustomUIObjectController>();
        SpriteRenderer renderer = controller.gameObject.GetComponent<SpriteRenderer>();
        sprite.Image.Image = renderer.sprite;
        sprite.Position.Offset = controller.transform.localPosition;
        sprite.Rotation.Rotation = controller.transform.localRotation.eulerAngles;
        sprite.Scale.Scale = controller.transform.localScale;
    }
}
