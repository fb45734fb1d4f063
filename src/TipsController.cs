/*
 * Pops a tip up from zero scale, overshooting to 1.2 by 1.1 over 0.15 s and settling to 1 over
 * 0.09 s. One second after the sequence completes, Hide destroys its GameObject.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class TipsController : MonoBehaviour
{
    public Text contentText;

    public void Show(string content)
    {
        
        transform.localScale = Vector3.zero;
        contentText.text = content;

        Sequence _sequence = DOTween.Sequence();
        _sequence.Append(transform.DOScaleX(1.2f, 0.15f));
        _sequence.Join(transform.DOScaleY(1.1f, 0.15f));
        _sequence.Append(transform.DOScaleX(1f, 0.09f));
        _sequence.Join(transform.DOScaleY(1f, 0.09f));
        _sequence.OnComplete(() =>
        {
            Invoke("Hide", 1f);
        });

    }

    void Hide()
    {
        transform.localScale = Vector3.zero;
        Destroy(transform.gameObject);
    }


}
