/*
 * Shows server promotions one flyer at a time. Toggle(true) runs ShowCoroutine. If the textures
 * are not loaded yet, it either waits behind a loading dialogue in server mode or hides. Once they
 * are loaded, it shows the first promotion that has a texture, enters the Promotion game state and
 * hides the status bar. Each confirm click advances the index, skipping entries with no texture;
 * after the last one, Hide notifies UIActiveManager and destroys this object a frame later.
 */
using System.Collections;
using UnityEngine;

public class UIPromotion : MonoBehaviour
{
    const int TEXTURE_DOWNLOAD_TIMEOUT = 6;             // the number seconds for each download texture timeout

    /// <summary>
    /// Set in Awake; the static Toggle and DestroyMe go through it, so they need a live instance.
    /// </summary>
    public static UIPromotion instance;
    
    public UILabel titleLabel;
    public UITexture flyerTexture;
       
    public bool debugMode;
    /// <summary>
    /// Shared by the texture and promotion arrays; it only moves forward.
    /// </summary>
    int currentPromotionIndex = 0;

    void Awake()
    {
        instance = this;
    }

    public void SwitchPromotion()
    {
        if (debugMode) Debug.Log("SwitchPromotion()");

        // Skips promotions whose texture is missing: with textures [null, t1], index 0 moves to 1.
        while (currentPromotionIndex < PromotionManager.textures.Length && PromotionManager.textures[currentPromotionIndex] == null)
        {
            currentPromotionIndex++;
        }

        // Past the end of the list, the dialogue closes instead of showing anything.
        if (currentPromotionIndex >= PromotionManager.serverPromotions.Length)
        {
            Toggle(false);
        }
        else
        {
            flyerTexture.mainTexture = PromotionManager.textures[currentPromotionIndex];
            titleLabel.text = StringHelper.Localize(PromotionManager.serverPromotions[currentPromotionIndex].title);
        }
    }

    public static void Toggle(bool isShown = true)
    {
        if (instance.debugMode) Debug.Log("UIPromotion:Toggle("+isShown+")");

        if (isShown) instance.Show();
        else instance.Hide();
    }

    void Show()
    {
        // Started on PromotionManager's instance rather than this component, so the coroutine does
        // not depend on this object being active.
        PromotionManager.instance.StartCoroutine(instance.ShowCoroutine());
    }

    IEnumerator ShowCoroutine()
    {
        if (debugMode) Debug.Log("UIPromotion:ShowCoroutine()");

        if (!PromotionManager.isTexturesLoaded)
        {
            if (ServerSettings.SERVER_MODE)
            {
                if (debugMode) Debug.Log("UIPromotion:ShowCoroutine - Textures not loaded yet, skip promotion to main menu");

                gameObject.SetActive(true);

                bool isLoadingShown = false;
                if (!UILoadingDialogue.isLoading)
                {
                    // With no promotion list yet, the timeout assumes two promotions; three
                    // promotions give 3 × 6 = 18 seconds.
                    int numOfServerPromos = PromotionManager.serverPromotions != null ? PromotionManager.serverPromotions.Length : 2;
                    UILoadingDialogue.Show("UIPromotion:ShowCoroutine", numOfServerPromos * TEXTURE_DOWNLOAD_TIMEOUT, null);
                    isLoadingShown = true;
                    yield return StartCoroutine(NetworkManager.instance.EnsureInternet(true));
                }

                // Polls every frame. If another loading dialogue was already open at the start,
                // this coroutine shows its own once that one closes.
                while (!PromotionManager.isTexturesLoaded)
                {
                    yield return null;

                    if (!isLoadingShown && !UILoadingDialogue.isLoading)
                    {
                        int numOfServerPromos = PromotionManager.serverPromotions != null ? PromotionManager.serverPromotions.Length : 2;
                        UILoadingDialogue.Show("UIPromotion:ShowCoroutine", numOfServerPromos * TEXTURE_DOWNLOAD_TIMEOUT, null);
                        isLoadingShown = true;
                        yield return StartCoroutine(NetworkManager.instance.EnsureInternet(true));
                    }                        
                }
                // Hides only a dialogue that this coroutine opened.
                if (isLoadingShown)
                {
                    UILoadingDialogue.Hide();
                }
            }
            else
            {
                if (debugMode) Debug.Log("UIPromotion:ShowCoroutine - Texture not yet loaded, skip promotion and back to main menu");
                // Outside server mode, missing textures mean the promotion is skipped entirely.
                Hide();
                yield break;
            }            
        }

        if (debugMode) Debug.Log("UIPromotion:ShowCoroutine - Textures loaded, now show promotion");

        gameObject.SetActive(true);
        SwitchPromotion();
        // Recentres the panel before entering the Promotion state.
        instance.transform.localPosition = Vector3.zero;
        GameState.SwitchState_Enter(CurrentGameState.Promotion);

        ClothingChanger.instance.ParentToBoyHolderInRoot();

        UIStatusBar.Toggle(false);
    }

    void Hide()
    {
        if (debugMode) Debug.Log("UIPromotion:Hide()");
        PromotionManager.instance.StartCoroutine(HideCoroutine());
    }

    IEnumerator HideCoroutine()
    {
        if (debugMode) Debug.Log("UIPromotion:HideCoroutine ()");

        UIActiveManager.OnPromotionHide();

        yield return null;

        // Checked because by the next frame the object may already be gone, e.g. after DestroyMe.
        if (gameObject != null) Destroy(gameObject);
    }

    public void OnConfirmClick()
    {
        if (debugMode) Debug.Log("UIPromotion:OnConfirmClick()");

        // Advances before the check; SwitchPromotion may then advance further past missing
        // textures.
        currentPromotionIndex ++;

        if (currentPromotionIndex < PromotionManager.serverPromotions.Length)
        {
            SwitchPromotion();
        }
        else
        {
            UIPromotion.Toggle(false);
        }
    }

    public static void DestroyMe()
    {
        Destroy(instance.gameObject);
    }

}
