/*
 * Holds one entry's number, nick and score texts plus its integer score.
 */
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class VotePanelEntry : MonoBehaviour
{
	public Text NrText;
	public Text NickText;
	public Text ScoreText;
	public int ScoreInt;
}
