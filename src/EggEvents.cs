/*
 * Drives an egg animation and the particle effects around it. Enabling the object fires the
 * Animator's isFinish trigger. The private methods each spawn a particle prefab as a child of this
 * object and record it in particleGOs, so SetDisable can destroy every spawned effect at once
 * before hiding the UI animation. ShowShopCard shows the card detail for UIShopSlot.shopItem, or
 * the ten-card view when it is null. The three tinted variants recolour the spawned copy's
 * ParticleAnimator.
 */
using UnityEngine;
using System.Collections.Generic;

public class EggEvents : MonoBehaviour
{
    /// <summary>
    /// Looked up in Awake, which runs before OnEnable, so the trigger call in OnEnable has a
    /// component to use.
    /// </summary>
    private Animator animator;
    private List<GameObject> particleGOs = new List<GameObject>();

    public void Awake()
    {
        animator = GetComponent<Animator>();    
    }

    void OnEnable()
    {
        animator.SetTrigger("isFinish");
    }
    
    private void SetDisable()
    {
        foreach(GameObject go in particleGOs) GameObject.Destroy(go);
        // Clearing drops the destroyed references so a later SetDisable does not touch them again
        // and the list does not grow across replays.
        particleGOs.Clear();
        UIAnimations.Hide();
    }
    
    private void ShowShopCard()
    {
        AndroidButtonMap.Toggle(true);
        if(UIShopSlot.shopItem != null)
        {
            UICardDetail.Show(UIShopSlot.shopItem);
        }else{
            UIShopTenCards.instance.Show();
        }
        UIStatusBar.Toggle(true);
    }
    
    private void GenerateParticle(GameObject particlePrefab)
    {
        GameObject go = NGUITools.AddChild(this.gameObject, particlePrefab);
        particleGOs.Add(go);
    }

    private void GenerateParticleBlue(GameObject particlePrefab)
    {
        GameObject go = NGUITools.AddChild(this.gameObject, particlePrefab);
        go.name += "(Blue)";
        particleGOs.Add(go);
        ParticleAnimator pa = go.GetComponent<ParticleAnimator>();
        // The edited array is written back to colorAnimation below so the new keyframes take
        // effect; it needs at least five entries or the indexing throws. Alpha rises from 241/255
        // to fully opaque at the middle key and fades to 10/255 at the last.
        Color[] colors = pa.colorAnimation;
        colors[0] = new Color(141f / 255f, 241f / 255f, 1f, 1f * 241f / 255);
        colors[1] = new Color(141f / 255f, 241f / 255f, 1f, 180f / 255);
        colors[2] = new Color(141f / 255f, 241f / 255f, 1f, 1f);
        colors[3] = new Color(141f / 255f, 241f / 255f, 1f, 180f / 255);
        colors[4] = new Color(141f / 255f, 241f / 255f, 1f, 10f / 255);
        pa.colorAnimation = colors;
    }

    private void GenerateParticleGreen(GameObject particlePrefab)
    {
        GameObject go = NGUITools.AddChild(this.gameObject, particlePrefab);
        go.name += "(Green)";
        particleGOs.Add(go);
        ParticleAnimator pa = go.GetComponent<ParticleAnimator>();
        Color[] colors = pa.colorAnimation;
        colors[0] = new Color(122f / 255f, 1f, 167f / 255, 1f * 241f / 255);
        colors[1] = new Color(122f / 255f, 1f, 167f / 255, 180f / 255);
        colors[2] = new Color(122f / 255f, 1f, 167f / 255, 1f);
        colors[3] = new Color(122f / 255f, 1f, 167f / 255, 180f / 255);
        colors[4] = new Color(122f / 255f, 1f, 167f / 255, 10f / 255);
        pa.colorAnimation = colors;
    }

    private void GenerateParticlePurple(GameObject particlePrefab)
    {
        GameObject go = NGUITools.AddChild(this.gameObject, particlePrefab);
        go.name += "(Purple)";
        particleGOs.Add(go);
        ParticleAnimator pa = go.GetComponent<ParticleAnimator>();
        Color[] colors = pa.colorAnimation;
        colors[0] = new Color(248f / 255f, 127f / 255f, 244f / 255f, 1f * 241f / 255);
        colors[1] = new Color(248f / 255f, 127f / 255f, 244f / 255f, 180f / 255);
        colors[2] = new Color(248f / 255f, 127f / 255f, 244f / 255f,1f);
        colors[3] = new Color(248f / 255f, 127f / 255f, 244f / 255f, 180f / 255);
        colors[4] = new Color(248f / 255f, 127f / 255f, 244f / 255f, 10f / 255);
        pa.colorAnimation = colors;
    }

	private void PlayParticleSmokeIC(GameObject particle){
		GameObject go = NGUITools.AddChild(this.gameObject, particle);
		particleGOs.Add(go);
		// Moves the smoke away from this object's origin after spawning; the evolve effect below
		// uses a different offset.
		go.transform.localPosition = new Vector3(0f,-1f,-9f);
	}
	
	private void PlayParticleEBangEvolve(GameObject particle){
		GameObject go = NGUITools.AddChild(this.gameObject, particle);
		particleGOs.Add(go);
		go.transform.localPosition = new Vector3(1f,0f,-3f);
	}
		
}
