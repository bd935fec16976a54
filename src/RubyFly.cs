/*
 * Credits a flying ruby reward to the balance. OnMoveComplete credits 1 and removes the object;
 * OnMoveCompleteWithCountRuby hides its visuals and pays the amount in steps over about one
 * second. If the object is destroyed before the steps finish, OnDestroy pays whatever share is
 * still owed.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;

public class RubyFly : MonoBehaviour
{
    int startBallance;
    int lastAmountBallance;
    bool isDestroyed;


    public void OnMoveComplete()
    {
        iTween.ScaleTo(gameObject, Vector3.zero, 0.15f);
        Destroy(gameObject, 0.2f);
        CurrencyController.CreditBalance(1);
    }

    public void OnMoveCompleteWithCountRuby(int ruby)
    {
        HideAllImagesAndSprotes();
        StartCoroutine(ClaimEffect(ruby));
    }

    public void HideAllImagesAndSprotes()
    {
        SpriteRenderer[] spriteRenderers = gameObject.GetComponentsInChildren<SpriteRenderer>();
        foreach(SpriteRenderer spr in spriteRenderers)
        {
            spr.enabled = false;
        }

        Image[] images = gameObject.GetComponentsInChildren<Image>();
        foreach(Image img in images)
        {
            img.enabled = false;
        }

        Text[] texts = gameObject.GetComponentsInChildren<Text>();
        foreach(Text txt in texts)
        {
            txt.enabled = false;
        }
    }

    IEnumerator ClaimEffect(int ruby)
    {
        startBallance = CurrencyController.GetBalance();
        lastAmountBallance = ruby;
        float allTime = 1.0f;
        float minTimeDelay = 0.1f;
        int rubyAtOnce = 1;
        // Spreads the reward over one second. For 5 rubies: delay 0.2 s, 5 steps of 1.
        float timeDelay = allTime / ruby;
        int count = Mathf.CeilToInt(allTime / timeDelay);
        int deltaRuby = 0;
        // Below 20 rubies per second the delay is fixed at 0.1 s. For 25: 2 per step over 10
        // steps, with the remaining 5 credited at once.
        if (timeDelay < 0.05f)
        {
            timeDelay = minTimeDelay;
            rubyAtOnce = Mathf.FloorToInt(ruby * timeDelay);
            count = Mathf.FloorToInt(allTime / timeDelay);
            deltaRuby = ruby - rubyAtOnce * count;
            if(deltaRuby > 0)
            {
                CurrencyController.CreditBalance(deltaRuby);
            }
        }
        for (int i = 0; i < count; i++)
        {
            CurrencyController.CreditBalance(rubyAtOnce);
            yield return new WaitForSeconds(timeDelay);          
        }
        // Marks full payment so OnDestroy adds nothing more.
        isDestroyed = true;
        Destroy(gameObject);
    }

    void OnDestroy()
    {
        if(!isDestroyed)
        {
            int newAmountBallance = CurrencyController.GetBalance();
            int deltaAmount = newAmountBallance - startBallance;
            // Owed part of the reward: for 25 rubies destroyed after 11 were paid, 14 more are
            // credited.
            int correctedBonus = lastAmountBallance - deltaAmount;
            if(correctedBonus > 0)
            {
                CurrencyController.CreditBalance(correctedBonus);
            }
        }
    }
}
