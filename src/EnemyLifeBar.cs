/*
 * Shows an enemy's energy bar beside that enemy for a limited time. SetTarget sets the enemy,
 * restarts the timer, sizes the bar and shows it; Update keeps the bar at the enemy's viewport
 * position and hides it once showDuration seconds have passed.
 */
#pragma warning disable 109
	
using System;
using UnityEngine;

[Serializable]
public class EnemyLifeBar : MonoBehaviour {
	private Transform target;
	private float startTime;

	public float showDuration = 2.0f;
	
	public float defaultBarWidth = 50;

	public GUITexture lifeBar;
	public GUITexture backgroundBar;

	// Start
	public virtual void Start() {
		this.ToggleShow(false);
	}

	public virtual void Update() {
		if (this.target) {
			Vector3 pos = Camera.main.WorldToViewportPoint(this.target.position);
			pos.y -= 0.2f;
			pos.x += 0.1f;
			this.transform.position = pos;
		}

		if (this.gameObject.GetComponent<GUITexture>().enabled && this.startTime + this.showDuration < Time.time) {
			this.ToggleShow(false);
		}
	}

	/// <summary>
	/// Sets the target to follow and shows the bar sized to the enemy's remaining energy.
	/// </summary>
	public virtual void SetTarget(Transform newTarget, float enemyEnergyPercentage) {
		this.target = newTarget;
		this.startTime = Time.time;

		// The width scales linearly, so an energy fraction of 0.5 with the default width of 50
		// gives a 25-pixel bar.
		float newWidth = enemyEnergyPercentage * this.defaultBarWidth;
	
		// pixelInset is a Rect struct, so it has to be copied, edited and then assigned back.
		Rect pixelInsetRect = this.GetComponent<GUITexture>().pixelInset;
		pixelInsetRect.width = newWidth;
		this.GetComponent<GUITexture>().pixelInset = pixelInsetRect;
	
		this.ToggleShow(true);
	}

	public virtual void ToggleShow(bool show) {
		this.lifeBar.enabled = show;
		this.backgroundBar.enabled = show;
	}
}
