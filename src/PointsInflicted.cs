/*
 * Shows a damage number that fades in, then rises and fades out while the damage is applied to one
 * player, reporting to a listener. Setup must run before Play: it stores the listener, target and
 * amount, writes the number fully transparent and places the object under the given parent. Play
 * fades the text in over 0.25 s, then MoveToDestination starts the delayed rise and fade and
 * applies the points straight away through Inflict. OnInflicted only forwards to the listener's
 * OnPointsInflicted.
 */
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

public class PointsInflicted : MonoBehaviour
{
    public AudioClip ShowPointsClip;
    public AudioClip DamageClip;
    public AudioClip FinalDamageClip;

    public int Points;
    public int HurtPlayerIndex;

    IPointsInflictedListener Listener;

    Vector3 Destination;

    AudioSource Audio;

    Text Text;

    private static Vector3 initialScale = new Vector3(2, 2, 2);

    private void Awake()
    {
        Audio = GetComponent<AudioSource>();
        Text = GetComponent<Text>();
    }

    // Use this for initialization
    void Start () {

	}
	
    public void Setup(IPointsInflictedListener listener, int hurtPlayerIndex, int points, Transform parent, Vector3 position, Vector3 destination)
    {
        Listener = listener;
        HurtPlayerIndex = hurtPlayerIndex;
        Points = points;
        Destination = destination;

        Text = GetComponent<Text>();
        Text.text = points.ToString();

        Color c = Text.color;
        // Alpha starts at zero so that Play's tween can fade it up to 1.
        c.a = 0;
        Text.color = c;

        // With false, the object keeps its local values instead of its world position; the world
        // position is then set explicitly.
        gameObject.transform.SetParent(parent, false);
        gameObject.transform.position = position;
    }

    public void Play()
    {
        gameObject.SetActive(true);
        Audio.PlayOneShot(ShowPointsClip);
        Audio.Play();
        LeanTween.alphaText(Text.rectTransform, 1.0f, 0.25f).setOnComplete(MoveToDestination);
    }

    void MoveToDestination()
    {
        // Both tweens wait 0.5 s, so the number stays readable for half a second, then rises to
        // local Y 125 and fades out together over 0.1 s.
        LeanTween.moveLocalY(gameObject, 125f, 0.1f).setDelay(0.5f);
        LeanTween.alphaText(Text.rectTransform, 0, 0.1f).setDelay(0.5f);
        // Runs immediately, not after the delay, so damage is applied while the number is still on
        // screen.
        Inflict();
    }

    void Inflict()
    {
        Listener.OnInflicting(Points);

        // Checked before InflictPoints, so the final-blow sound is chosen from the player's state
        // before this hit.
        if (GameBaseController.Instance.Players[HurtPlayerIndex].WillBeIsDead(Points))
        {
            Audio.PlayOneShot(FinalDamageClip);
        }
        else
        {
            Audio.PlayOneShot(DamageClip);
        }

        GameBaseController.Instance.Players[HurtPlayerIndex].InflictPoints(Points, Listener);
    }

    public void OnInflicted()
    {
        Listener.OnPointsInflicted();
    }
}
