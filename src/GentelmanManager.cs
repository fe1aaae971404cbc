/*
 * Builds each duellist's in-game controller from its row in the gentlemen table and produces
 * cached square portrait sprites cut from the same spritesheets. A lazily created instance that
 * survives scene loads holds the portrait cache. CreateGentelman fills in identity, voice,
 * animation, spritesheet and vulnerabilities, and picks the displayed name. In a multiplayer game
 * the name comes from the local or opponent nickname, depending on which side this duellist stands
 * on. SceneController then places the duellist, and only after that is it switched on.
 */
using System.Collections.Generic;
using Google2u;
using UnityEngine;

public class GentelmanManager : MonoBehaviour
{
    /// <summary>
    /// Created on first access to Instance and kept across scene loads, so every caller shares one
    /// portrait cache.
    /// </summary>
    private static GentelmanManager _Instance;

    /// <summary>
    /// Portraits keyed by gentleman ID; each one is filled once by GetPortraitAndName and then
    /// reused.
    /// </summary>
    public Dictionary<string, Sprite> GentelmanPortaits = new Dictionary<string, Sprite>();

    public static GentelmanManager Instance
    {
        get
        {
            if (_Instance == null)
            {
                _Instance = new GameObject("GentelmanManager").AddComponent<GentelmanManager>();
                DontDestroyOnLoad(_Instance);
            }
            return _Instance;
        }
    }

    public PersonController CreateGentelman(string gentelmanID, bool onLeft)
    {
        PersonController gentelmanController = Instantiate(SceneController.Instance.GentelmanControllerPrefab);
        // The instance stays inactive while its fields are filled and SceneController places it,
        // and is enabled only at the end.
        gentelmanController.gameObject.SetActive(false);
        GentelmenListRow row = GentelmenList.Instance.GetRow(gentelmanID);
        gentelmanController.GentelmanID = gentelmanID;
        gentelmanController.VoiceOverID = row._VO_ID;
        gentelmanController.AnimationScheme = row._AnimationScheme;
        gentelmanController.Spritesheet = new GentelmanSpritesheet(row._Spritesheet, row._SpritesheetOffsetX, row._SpritesheetOffsetY);
        gentelmanController.Male = row._Male;
        if (GameSettings.Instance.GameType == GameSettings.EGameType.MULTIPLAYER)
        {
            // True when this side belongs to the local player: with NetGentelmanIndex 0 the left
            // duellist gets the local nickname, and with index 1 the right one does; an empty
            // nickname falls back to the table name.
            if (onLeft == (GameSettings.Instance.NetGentelmanIndex == 0))
            {
                if (GameState.Instance.GetData().MultiNickName.Length > 0)
                    gentelmanController.GentelmanName = GameState.Instance.GetData().MultiNickName;
                else
                    gentelmanController.GentelmanName = row._Name;
            }
            else
            {
                if (GameSettings.Instance.MultiOpponentNickName.Length > 0)
                    gentelmanController.GentelmanName = GameSettings.Instance.MultiOpponentNickName;
                else
                    gentelmanController.GentelmanName = row._Name;
            }
         }
         else
         {
             gentelmanController.GentelmanName = row._Name;
         }
         gentelmanController.SetupVulnerabilities(row._VulnerabilityDescShort, row._Vulnerability);
         // A negative X scale mirrors the right-hand duellist so that both face each other.
         gentelmanController.transform.localScale = new Vector3(onLeft ? 1 : -1, 1f, 1f);
         SceneController.Instance.SetupGentelman(gentelmanController, onLeft);
         gentelmanController.gameObject.SetActive(true);
         return gentelmanController;
    }
    /// <summary>
    /// Width and height in pixels of the square portrait cut from a spritesheet.
    /// </summary>
    private static int PortraitSize = 43; 
    /// <summary>
    /// The name is always read from the table row, even when the portrait comes from the cache.
    /// </summary>
    public Sprite GetPortraitAndName(string gentelmanId, out string gentelmanName)
    {
        Google2u.GentelmenListRow row = GentelmenList.Instance.GetRow(gentelmanId);
        gentelmanName = row._Name;
        if (GentelmanPortaits.ContainsKey(gentelmanId))
        {
            return GentelmanPortaits[gentelmanId];
        }
        Sprite original = Resources.Load<Sprite>("GFX/" + row._Spritesheet);
        // Texture Y counts up from the bottom, while the offset counts down from the top: with
        // height 512 and offset 10 the rect starts at 512 - 10 - 43 = 459. The pivot is centred,
        // at 50 pixels per unit.
        Sprite photo = Sprite.Create(original.texture,
            new Rect(row._PortaitOffsetX, original.texture.height - row._PortaitOffsetY - PortraitSize, PortraitSize, PortraitSize),
            new Vector2(0.5f, 0.5f), 50);
        GentelmanPortaits[gentelmanId] = photo;
        return photo;
    }
}
