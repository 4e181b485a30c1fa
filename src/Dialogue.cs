/*
 * One dialogue line from a CSV table, tied to a stage and a dialogue type. Its speaker name and
 * text are ids into LocalTbl, and its image is optional.
 */
using UnityEngine;
using System;
using CommonFramework;

public class Dialogue
{
    [CSVTableKeyProperty]
    public int Id { get; private set; }
    public int StageId { get; private set; }
    public string Type { get; private set; }
    public string ResourcePath { get; private set; }
    public string Image { get; private set; }
    /// <summary>
    /// Stored as text and parsed by IsLeftSide; bool.Parse accepts True or False in any case and
    /// throws on anything else, including null.
    /// </summary>
    public string IsLeft { get; private set; }
    /// <summary>
    /// Name and Text are LocalTbl ids, not strings. Definition.NULL_VALUE means none, and LocalName
    /// and LocalText turn it into an empty string.
    /// </summary>
    public int Name { get; private set; }
    public int Text { get; private set; }

    public string FxType { get; private set; }

    public bool hasImage
    {
        get
        {
            return string.IsNullOrEmpty(Image) == false;
        }
    }

    public Sprite DialogueSprite
    {
        get
        {
            if (hasImage == false)
            {
                return null;
            }
            return GameObjectSingleton<ResourceManager>.Instance.GetResource<Sprite>(ResourcePath, Image);
        }
    }

    public bool IsLeftSide
    {
        get {
            return bool.Parse(IsLeft);
        }
    }

    public string LocalName
    {
        get {
            if (Name == Definition.NULL_VALUE)
            {
                return string.Empty;
            }
            return LocalTbl.Instance.GetData(Name).Text;
        }
    }

    public string LocalText
    {
        get {
            if (Text == Definition.NULL_VALUE)
            {
                return string.Empty;
            }
            return LocalTbl.Instance.GetData(Text).Text;
        }
    }

    public override string ToString()
    {
        return string.Format("[Dialogue: Id={0}, Name={1}]", Id, Name);
    }
}
