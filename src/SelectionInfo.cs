/*
 * Fills the selection info panel. SetGentelman shows the vulnerability block with its text and the
 * bio; SetScene hides that block and shows the scene info. Each also sets its own fixed label
 * text.
 */
using UnityEngine;
using UnityEngine.UI;
using Google2u;

public class SelectionInfo : MonoBehaviour
{
    public Text Label;

    public RectTransform Vulnerabilities;
    public Text VulnerabilitiesText;
    public Text InfoText;

    public RectTransform RectTransform;

    private void Awake()
    {
        RectTransform = GetComponent<RectTransform>();
    }

    public void SetGentelman(GentelmenListRow gentelmanDesc)
    {
        Vulnerabilities.gameObject.SetActive(true);
        VulnerabilitiesText.text = gentelmanDesc._VulnerabilityDesc;
        InfoText.text = gentelmanDesc._Bio;
        Label.text = "简介";
     }

    public void SetScene(SceneListRow sceneDesc)
    {
        Vulnerabilities.gameObject.SetActive(false);

        Label.text = "信息";
        InfoText.text = sceneDesc._Info;
    }
}
