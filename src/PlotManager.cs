/*
 * Runs a story sequence of colour fades on UI images and hands control to GuidanceManager when a
 * step ends. PlotPlay fades PlotBg in to white, then hides the text and background and calls
 * Dialogue, which hides this object. DirigibleFinish does the same after fading PlotBg out. Sweep
 * asks CreateHomeScence to sweep, and three seconds later Letter fades BlackBg in and out before
 * showing the letter.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class PlotManager : MonoBehaviour
{
    public Image BlackBg;
    public Image PlotBg;
    public Typewriter plotText;
    public Transform dirigible;
    public Image MaskBg;
    public Transform letter;
    public int id;


    public bool IsPlotBgMove;
    public bool IsdirigibleMove;


    public void Dialogue()
    {
        gameObject.SetActive(false);
        GuidanceManager.Instance.PlotDialogue();
    }

    public void PlotPlay()
    {

        gameObject.SetActive(true);
        ColorFill(PlotBg, 2, Color.white, () =>
        {
            plotText.gameObject.SetActive(false);
            PlotBg.gameObject.SetActive(false);
            Dialogue();

        });
    }

    public void DirigibleFinish()
    {

        ColorCLear(PlotBg, 3, () =>
        {
            plotText.gameObject.SetActive(false);
            PlotBg.gameObject.SetActive(false);
            Dialogue();

        });
    }

    public void Letter()
    {
        gameObject.SetActive(true);
        ColorFill(BlackBg, 2, Color.black, () =>
        {
            ColorCLear(BlackBg, 3, () =>
            {
                letter.gameObject.SetActive(true);
            });
        });
    }

    public void Sweep()
    {
        CreateHomeScence.Instance.SweepRooom();
        // Invoke finds the method by its name, so renaming Letter silently breaks this delay.
        Invoke("Letter", 3);

    }
        

    public void PlotFinish()
    {

        GuidanceManager.Instance.MainPlot();
        gameObject.SetActive(false);
    }


    public void ColorFill(Image transSprite, float scalTimer, Color color, UnityAction moveComplete = null)
    {
        // DOKill stops any earlier fade on this image so its completion callback does not run.
        transSprite.DOKill();
      transSprite.color = Color.clear;
        transSprite.DOColor(color, scalTimer).SetEase(Ease.InBack).onComplete = () =>
        {
            moveComplete?.Invoke();
        };
    }

    public void ColorCLear(Image transSprite, float scalTimer, UnityAction moveComplete = null)
    {
        transSprite.DOKill();
        transSprite.DOColor(Color.clear, scalTimer).SetEase(Ease.InBack).onComplete = () =>
        {
            moveComplete?.Invoke();
        };
    }
}
