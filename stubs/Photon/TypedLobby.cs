/*
 * Holds a lobby's name and LobbyType as plain mutable fields, with one shared Default instance
 * that has an empty name.
 */
using System;


/// <summary>Identifies a lobby by name and type.</summary>
public class TypedLobby
{
    /// <summary>Refers to the name of a lobby.</summary>
    public string Name;

    /// <summary>Type (and behaviour) of the lobby.</summary>
    public LobbyType Type;

    /// <summary>Creates a typed lobby reference with an empty name and the default type.</summary>
    public TypedLobby()
    {
        this.Name = string.Empty;
        this.Type = LobbyType.Default;
    }

    /// <summary>Creates a typed lobby reference with the given name and type.</summary>
    public TypedLobby(string name, LobbyType type)
    {
        // The name is stored as given, so it can be null here, unlike with the parameterless
        // constructor.
        this.Name = name;
        this.Type = type;
    }

    public static readonly TypedLobby Default = new TypedLobby();

    /// <summary>If this typed lobby uses the default values.</summary>
    public bool IsDefault
    {
        // A null or empty name with the Default type counts as default, so new TypedLobby(null,
        // LobbyType.Default) also reports true.
        get { return this.Type == LobbyType.Default && string.IsNullOrEmpty(this.Name); }
    }

    /// <summary>Simple string representation (of field Name essentially).</summary>
    /// <returns>Simple string representation of this TypedLobby's values.</returns>
    public override string ToString()
    {
        // For example, the name "a" with type Default gives lobby 'a'[Default], and a null name
        // prints as lobby ''[Default].
        return string.Format("lobby '{0}'[{1}]", Name, this.Type);
    }
}
