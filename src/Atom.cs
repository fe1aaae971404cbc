/*
 * Holds one sentence piece: its type, singular and plural text and audio, group, finisher score
 * and alternative, tags, and scene or gentleman restrictions. SetAtom fills it from a Google2u
 * sheet row or from a JSON object, deriving empty fields from the text. The Is methods classify
 * the piece by its type. AtomDesc keeps only an index and a type for serialization.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Runtime.Serialization;
using Google2u;

public class Atom : MonoBehaviour {

    public enum AtomType
    {
        OBJECT,
        VERBPHRASE,
        CONNECTOR,
        FINISHER,
        PREDICATE,
        CONTINUATION,
        FAIL
    }

    public AudioClip[] Clips = new AudioClip[2];
    public AudioClip[] ClipsPlurals = new AudioClip[2];

    AtomType Type;
    public string ID;
    public string Text;
    public string TextPlural;
    public string Group;
    public string ComboDesc;
    public int Count = 1;
    [HideInInspector]
    public int Index;
    static Dictionary<string, int> hm;
    public float FinisherScore;
    public string FinisherAlternative;
    public List<string> Tags;
    public string SceneRestricted;
    public string GentelmanRestricted;

    public bool Plural;


    /// <summary>
    /// Used when the type is set directly rather than through SetAtom. Missing plural text and
    /// plural clips fall back to the singular ones, slot by slot.
    /// </summary>
    public void SetAtomTypeOnInit( AtomType type )
    {
        Type = type;

        if ( TextPlural == string.Empty )
        {
            TextPlural = Text;
        }

        if ( ClipsPlurals[0] == null )
        {
            ClipsPlurals[0] = Clips[0];
        }

        if ( ClipsPlurals[1] == null )
        {
            ClipsPlurals[1] = Clips[1];
        }
    }

    /// <summary>
    /// ClipsPlurals is pointed at the same array as Clips, so a later change to either shows in
    /// both.
    /// </summary>
    public void InitAsFailedFinisher()
    {
         Type = AtomType.FINISHER;
         FinisherScore = 0;
         TextPlural = Text;
         ClipsPlurals = Clips;
    }

    public AtomType GetAtomType()
    {
        return Type;
    }

    public bool IsObject()
    {
        return Type == AtomType.OBJECT;
    }

    public bool IsVerbphrase()
    {
        return Type == AtomType.VERBPHRASE;
    }

    public bool IsConnector()
    {
        return Type == AtomType.CONNECTOR;
    }

    public bool IsPredicate()
    {
        return Type == AtomType.PREDICATE;
    }

    public bool IsFinisher()
    {
        return Type == AtomType.FINISHER;
    }

    public bool IsFail()
    {
        return Type == AtomType.FAIL;
    }

    public bool IsContinuation()
    {
        return Type == AtomType.CONTINUATION;
    }

    public void SetAtom( string id, Google2u.AtomsListRow atomsListRow )
    {
        gameObject.name = id;
        ID = id;
        Text = atomsListRow._Text;
        TextPlural = atomsListRow._TextPlural;
        Group = atomsListRow._Group;
        FinisherScore = atomsListRow._FinisherValue;
        FinisherAlternative = atomsListRow._FinisherAlternative;
        Count = atomsListRow._Count;
        SceneRestricted = atomsListRow._SceneRestricted.Trim();
        GentelmanRestricted = atomsListRow._GentlemanRestricted.Trim();
        Tags = atomsListRow._Tags;

        // A row with no singular text is plural-only: Text "" with TextPlural "fools" gives Plural
        // true and Text "fools". Plural must be decided before the fallback below fills
        // TextPlural. Text "fool" with no plural gives Plural false and TextPlural "fool".
        Plural = Text.Length == 0;
        if ( Plural )
        {
            Text = TextPlural;
        }

        if ( TextPlural.Length == 0 )
        {
            TextPlural = Text;
        }

        ComboDesc = atomsListRow._ComboDesc;
        if (ComboDesc.Length == 0)
        {
            ComboDesc = Text;
        }

        Type = StringToAtomType( atomsListRow._Type );

        // Defaulting the alternative to Text makes HasAlternative false for finishers that have
        // none.
        if ( IsFinisher() && FinisherAlternative.Length == 0 )
        {
            FinisherAlternative = Text;
        }
    }

    /// <summary>
    /// Unlike the row overload, this applies no plural or combo-description fallback and sets
    /// neither Tags nor the GameObject name.
    /// </summary>
    public void SetAtom( JSONObject json )
    {
        ID = json.GetField( "ID" ).str;
        Text = json.GetField( "Text" ).str;
        TextPlural = json.GetField( "TextPlural" ).str;
        Group = json.GetField( "Group" ).str;
        FinisherScore = json.GetField( "FinisherValue" ).i;
        FinisherAlternative = json.GetField( "FinisherAlternative" ).str;
        Count = (int)json.GetField( "Count" ).i;
        Type = StringToAtomType( json.GetField( "Type" ).str );
        SceneRestricted = json.GetField( "SceneRestricted" ).str.Trim();
        GentelmanRestricted = json.GetField( "GentlemanRestricted" ).str.Trim();

        if ( IsFinisher() && FinisherAlternative.Length == 0 )
        {
            FinisherAlternative = Text;
        }
    }

    public bool HasAlternative()
    {
        return IsFinisher() && Text != FinisherAlternative;
    }

    /// <summary>
    /// Restrictions are trimmed on load, so values that are only whitespace count as unrestricted.
    /// </summary>
    public bool IsSceneRestricted()
    {
        return SceneRestricted.Length > 0;
    }

    public bool IsGentelmanRestricted()
    {
        return GentelmanRestricted.Length > 0;
    }

    /// <summary>
    /// Matches exact upper-case names only. Any other string logs an error and yields FAIL.
    /// </summary>
    public AtomType StringToAtomType( string type )
    {
        switch ( type )
        {
            case "OBJECT":
                return AtomType.OBJECT;
            case "VERBPHRASE":
                return AtomType.VERBPHRASE;
            case "PREDICATE":
                return AtomType.PREDICATE;
            case "CONNECTOR":
                return AtomType.CONNECTOR;
            case "CONTINUATION":
                return AtomType.CONTINUATION;
            case "FINISHER":
                return AtomType.FINISHER;
            case "FAIL":
                return AtomType.FAIL;
        }

        Debug.LogError( "Unknown Atom Type: " + type );
        return AtomType.FAIL;        
    }
}

/// <summary>
/// A serializable pair of an atom index and type. The protected constructor restores what
/// GetObjectData stored, reading the enum back as an Int32.
/// </summary>
[Serializable()]
public class AtomDesc : ISerializable
{
    public int Index { get; set; }
    public Atom.AtomType Type { get; set; }

    public AtomDesc(int index, Atom.AtomType type)
    {
        Index = index;
        Type = type;
    }

    protected AtomDesc(SerializationInfo info, StreamingContext context)
    {
        Index = info.GetInt32("Index");
        Type = (Atom.AtomType)info.GetInt32("Type");
    }

    public void GetObjectData(SerializationInfo info, StreamingContext context)
    {
        info.AddValue("Index", Index);
        info.AddValue("Type", Type);
    }
}
