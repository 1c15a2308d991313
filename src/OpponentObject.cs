/*
 * Sets a pickup's sprite from its type and keeps it pulsing in scale while it is active.
 */
using UnityEngine;

public class OpponentObject : MonoBehaviour {
    public Sprite bomb;
    public Sprite diamond;
    public int type = 0;
    public SpriteRenderer sr;
    /// <summary>
    /// Type 0 shows the bomb; any other value shows the diamond.
    /// </summary>
    public void SetType(int type)
    {
        this.type = type;
        if (type == 0)
            sr.sprite = bomb;
        else
            sr.sprite = diamond;
    }

    void OnEnable()
    {
        LeanTween.scale(gameObject, new Vector3(0.9f, 0.9f, 0.9f), Random.Range(0.5f, 1.0f)).setEaseInOutBounce().setLoopPingPong();
    }

    void OnDisable()
    {
        LeanTween.cancel(gameObject);
    }
}
