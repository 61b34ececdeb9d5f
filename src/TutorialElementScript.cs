/*
 * Lifts one UI element above a tutorial's block layer while it is active. Activate adds a Canvas
 * with override sorting on the UI layer at order 6, plus a GraphicRaycaster so the element stays
 * clickable, and raises every collected child canvas and particle renderer by 6. Deactivate
 * destroys both added components and lowers the same children by 6 again. The isActive guard keeps
 * the shift from stacking, so a child canvas at order 2 goes to 8 and then back to 2.
 */
using UnityEngine;
using UnityEngine.UI;

public class TutorialElementScript : MonoBehaviour {

	private int     sortOrderIncrement = 6;

	private bool    isActive;
	private ParticleSystem[] particles;
	private Canvas[] canvases;

	private Canvas            mainCanvas;
	private GraphicRaycaster  mainGraphicRaycaster;

	private bool              init;

	public bool IsActive {
		get { return this.isActive; }
	}

	public void Init() {
		if (this.init) {
			return;
		}
		this.init = true;

		this.isActive = false;
		// Collected once, inactive children included; components added after Init are never
		// shifted.
		this.particles = GetComponentsInChildren<ParticleSystem>(true);
		this.canvases = GetComponentsInChildren<Canvas>(true);
	}

	public void Activate() {
		this.Init();
		if (this.isActive) {
			return;
		}
		this.isActive = true;
		if (this.mainCanvas == null) {
			this.mainCanvas = this.gameObject.AddComponent<Canvas>();
		}
		this.mainCanvas.overrideSorting = true;
		this.mainCanvas.sortingLayerID = SortingLayer.NameToID("UI");
		this.mainCanvas.sortingOrder = this.sortOrderIncrement;

		if (this.mainGraphicRaycaster == null) {
			this.mainGraphicRaycaster = this.gameObject.AddComponent<GraphicRaycaster>();
		}

		for (int i = 0; i < this.particles.Length; i++) {
			var particle = this.particles[i];
			var renderer = particle.GetComponent<ParticleSystemRenderer>();
			renderer.sortingOrder += this.sortOrderIncrement;
		}

		for (int i = 0; i < this.canvases.Length; i++) {
			var canvas = this.canvases[i];
			canvas.sortingOrder += this.sortOrderIncrement;
		}
	}

	public void Deactivate() {
		this.Init();
		if (!this.isActive) {
			return;
		}
		this.isActive = false;
		if (this.mainGraphicRaycaster != null) {
			Destroy(this.mainGraphicRaycaster);
		}
		this.mainGraphicRaycaster = null;
		if (this.mainCanvas != null) {
			Destroy(this.mainCanvas);
		}
		this.mainCanvas = null;
		for (int i = 0; i < this.particles.Length; i++) {
			var particle = this.particles[i];
			var renderer = particle.GetComponent<ParticleSystemRenderer>();
			renderer.sortingOrder -= this.sortOrderIncrement;
		}

		for (int i = 0; i < this.canvases.Length; i++) {
			var canvas = this.canvases[i];
			canvas.sortingOrder -= this.sortOrderIncrement;
		}
	}
}
