/*
 * Holds the alive state and the timed invulnerability for an object. Init fills energy to
 * energyMax and starts god mode for godModeStart seconds, which Update counts down in
 * TimeController time. Destroy marks the object dead, notifies the ENERGY_ZERO observers and
 * EventDeath, and then either runs the explosion, with optional slow motion, or destroys the
 * GameObject.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using obleren;

public class HealthScript : MonoBehaviour
	{
		public float energyMax;
		private float currentEnergy;
		public ExplosionController explosion;
		public float slowMotionOnHit;
		public float slowMotionOnExplode;
		private List<IEventObserver> observersEnergyZero;
		public float godModeStart;
		private float currentGodMode;
		private bool init = false;

		public bool active = true;
		
		private bool isAlive = true;
		public bool IsAlive {
			get {
				return this.isAlive;
			}
		}

		public Action<HealthScript> EventDeath;
		
		// Use this for initialization
		void Start ()
		{
			Init ();
		}

		public bool GodModeOn{
			get{
				// The second part makes god mode report as on in the frames before Start calls
				// Init, when godModeStart is positive.
				return currentGodMode > 0 || (godModeStart > 0 && !init);
			}
		}

		public void ActiveGodMode(float time){
			currentGodMode = time;
		}
		
		void Update(){
			if (GodModeOn) {
				// The countdown stops once the value reaches zero or below, so it ends just under
				// zero.
				currentGodMode -= TimeController.Instance.DeltaTime;
			}
		}

		public void Init ()
		{
			currentEnergy = energyMax;
			currentGodMode = godModeStart;
			isAlive = true;
			init = true;
		}
		
		public void Destroy(){
			Destroy (true);
		}
		
		public void Destroy(bool explode){
			isAlive = false;
			currentEnergy = 0;
			// Observers and EventDeath are notified before the explosion or removal, so they still
			// see a live object.
			if (observersEnergyZero != null) {
				foreach (IEventObserver observer in observersEnergyZero) {
					observer.OnEvent (obleren.EventType.ENERGY_ZERO, this, null);
				}
			}
			
			if (EventDeath != null) {
				EventDeath(this);
			}
			
			if (explode) {
				this.Explode ();
			} else {
				// With a GameObject argument, this call resolves to UnityEngine.Object.Destroy and
				// not to this class's Destroy(bool) overload.
				Destroy (gameObject);
			}
			
			active = false;
		}

		public void Explode(){

			if (explosion != null) {
				explosion.Explode ();
			} 
			
			if (slowMotionOnExplode > 0) {
				TimeController.Instance.AnimateTime(slowMotionOnExplode);
			}
		}

		private void Hit(){

			if (slowMotionOnHit > 0) {
				TimeController.Instance.AnimateTime(slowMotionOnHit);
			}
		}

	public void AttachObserver(obleren.EventType eventType, IEventObserver observer){
		if (observersEnergyZero == null)
			observersEnergyZero = new List<IEventObserver> ();

		Debug.Log( "Attach target"  );

		// Only ENERGY_ZERO observers are stored; other event types and duplicate observers are
		// ignored.
		if (eventType == obleren.EventType.ENERGY_ZERO && !observersEnergyZero.Contains (observer)) {
			observersEnergyZero.Add (observer);
		}
	}
}
