/*
 * Animates the coins on the skin progress bar: it hides every child coin, shows a number of them
 * one by one in random order, then moves each shown coin to evenly spaced spots between the start
 * and final fractions of the bar. A looping background sound starts with the coins and is faded
 * out by OnHide. ShowAndMove starts the coroutine; the spacing and timing all come from its
 * arguments.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DarkTonic.MasterAudio;

public class NewCoinsBarCoinsController : MonoBehaviour {

    private NewCoinsBarCoinScript[] coins;

    public Transform minFinalPosition;

    public Transform maxFinalPosition;

	/// <summary>
	/// Static and shared by all instances; each run of the animation resets it to 1.
	/// </summary>
	public static float COIN_HIT_PITCH = 1.0f;

	private PlaySoundResult bgSoundResult;

    void Awake() {

        coins = this.GetComponentsInChildren<NewCoinsBarCoinScript>();

        HideCoins();
    }

    void HideCoins() {

        for (int i = 0, coinsLength = coins.Length; i < coinsLength; i++) {
            NewCoinsBarCoinScript coin = coins[i];
            coin.Hide();
        }
    }

	public void OnHide(){
		// The reference is cleared after fading, so a second call does nothing.
		if (bgSoundResult != null){ 
			bgSoundResult.ActingVariation.FadeToVolume(0.0f, 0.5f);
			bgSoundResult = null;
		}
	}

    public void ShowAndMove(float time, float startPercentage, float finalPercentage, float initialDelay, float startDelay) {
        StartCoroutine(ShowAndMoveCo(time, startPercentage, finalPercentage, initialDelay, startDelay));
    }

    IEnumerator ShowAndMoveCo(float time, float startPercentage, float finalPercentage, float initialDelay, float startDelay) {

        COIN_HIT_PITCH = 1;

        // Lerp clamps its fraction to 0..1; with 10 coins and a 0 to 0.5 range it gives 6, and one
        // more is added below, so 7 coins are shown.
        int coinsCount = Mathf.FloorToInt(Mathf.Lerp(2, coins.Length, finalPercentage - startPercentage));

        if (coinsCount < coins.Length) {

            coinsCount += 1;    // Adds a coin to mark the beginning of the movement
        }

        float currentDelay = 0;
        float showDelay = 0.075f;

        HideCoins();

        yield return new WaitForSeconds(initialDelay);

		bgSoundResult = MasterAudio.PlaySound("skin_bar_bg_sound");

        for (int i = 0; i < coinsCount; i++) {

            // Picks a random coin and steps forward, wrapping around, until it finds an inactive
            // one; after a full lap with all active, no coin is shown this turn.
            int rnd = UnityEngine.Random.Range(0, coins.Length);
            int iter = 0;
            while (coins[rnd].gameObject.activeSelf && iter < coins.Length) {
                rnd = (rnd + 1) % coins.Length;
                iter++;
            }

            if (!coins[rnd].gameObject.activeSelf) {
                coins[rnd].Show();

                yield return new WaitForSeconds(showDelay);

                currentDelay += showDelay;
            }
        }

        // Waits out whatever part of startDelay the staggered showing did not already use.
        float interDelay = Mathf.Max(0, startDelay - currentDelay);

        if (interDelay > 0) {
            yield return new WaitForSeconds(interDelay);

            currentDelay += interDelay;
        }

        float remainingTime = startDelay + time - currentDelay;

        // The remaining time is split over the gaps between coins; for 7 coins, a 1 second time
        // and no waiting left, each move is about 0.17 seconds apart.
        float moveDelay = remainingTime / (coinsCount - 1);

        Vector3 diff = maxFinalPosition.position - minFinalPosition.position;
        Vector3 startPos = minFinalPosition.position + (diff * startPercentage);
        Vector3 finalPos = minFinalPosition.position + (diff * finalPercentage);

        Vector3 pos = new Vector3(startPos.x, startPos.y, startPos.z);
        // Only the horizontal distance is spaced; with a start x of 0, a final x of 7 and 7 coins,
        // the offset is 1.
        Vector3 offset = ((finalPos.x - startPos.x) / coinsCount) * Vector3.right;
        // Starting half an offset in centres each coin in its slot, giving x values 0.5, 1.5 and
        // so on up to 6.5.
        pos += offset / 2;

        int iters = 0;

        for (int i = 0, coinsLength = coins.Length; i < coinsLength; i++) {

            NewCoinsBarCoinScript c = coins[i];

            if (!c.gameObject.activeSelf) {
                continue;
            }

            iters += 1;
            // Coins move in array order, not in the order they were shown; only the last active
            // one gets the flag set to true.
            c.MoveTo(pos, iters == coinsCount, 0.4f);

            pos += offset;

            yield return new WaitForSeconds(moveDelay);
        }

        yield break;
    }

    void Update() {

        if (Input.GetKeyDown(KeyCode.E)) {
            // Pressing E plays a one second run from an empty bar to the half mark.
            ShowAndMove(1, 0, 0.5f, 0.5f, 0);
        }
    }
}
