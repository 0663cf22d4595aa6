/*
 * Plays one pooled clear effect: a particle burst with the block's sprite and a label showing the
 * score, tinted by that sprite. Init sets it up and starts a 0.5 s block phase. Update then starts
 * the label's alpha and scale tweens. After more than 1 s of that, Cycle hides the object and
 * hands it back to EffectManager's pool for reuse.
 */
using UnityEngine;

public class EffectCtrl : MonoBehaviour {

    private Transform effect;
    private Transform labelTransform;
    private UILabel label;
    private TweenAlpha alphaTween;
    private TweenScale scaleTween;
    private Particle2D particle;
    private Node node;
    private float deltaTime;
    private bool blockAnimation;
    private bool labelAnimation;
    private Vector3 originalScale;

    void Awake()
    {
        effect = transform.Find("Effect");
        particle = effect.GetComponent<Particle2D>();
        labelTransform = transform.Find("Label");
        label = labelTransform.GetComponent<UILabel>();
        alphaTween = labelTransform.GetComponent<TweenAlpha>();
        scaleTween = labelTransform.GetComponent<TweenScale>();
        originalScale = new Vector3(1, 1, 1);
    } 

    /// <summary>
    /// The node supplies the world position, the score text and the sprite name, which is used both
    /// for the label colour and for the particle sprite.
    /// </summary>
    public void Init(Node _node)
    {
        node = _node;
        gameObject.SetActive(true);
        transform.position = new Vector3(node.X, node.Y, 0);
        effect.gameObject.SetActive(true);
        labelTransform.localScale = originalScale;
        label.text = node.Score.ToString();
        label.color = EffectManager.Instance.GetBlockColor(node.Colour);

        // Appending the new sprite and removing the first keeps the particle sprite list at the
        // same length, with this block's sprite at the end.
        particle.sprites.Add(node.Colour);
        particle.sprites.RemoveAt(0);

        Play();
    }

    public void Play()   //公共播放方法
    {
        blockAnimation = true;
    }

    public void Cycle() //公共回收方法
    {
        blockAnimation = false;
        labelAnimation = false;
        deltaTime = 0;
        gameObject.SetActive(false);
        alphaTween.enabled = false;
        scaleTween.enabled = false;
        alphaTween.ResetToBeginning();
        EffectManager.Instance.Cycle(this);
    }

    /// <summary>
    /// Both phases share deltaTime, which is reset between them, so the label phase is timed from
    /// its own start.
    /// </summary>
    void Update() 
    {
        if (blockAnimation)
        {
            deltaTime += Time.deltaTime;
            if (deltaTime > 0.5f)
            {
                blockAnimation = false;
                deltaTime = 0;
                alphaTween.enabled = true;
                alphaTween.ResetToBeginning();
                alphaTween.PlayForward();
                scaleTween.enabled = true;
                scaleTween.ResetToBeginning();
                scaleTween.PlayForward();
                labelAnimation = true;
            }
        }

        if (labelAnimation)
        {
            deltaTime += Time.deltaTime;
            if (deltaTime > 1)
            {
                Cycle();
            }
        }   
    }
}
