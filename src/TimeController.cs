/*
 * Wraps Unity's global time with a pause flag, a speed scale and scaled delta times. With
 * scaleOnRealTime set, Scale and Paused write straight into Time.timeScale; otherwise the scale is
 * kept privately and applied only by DeltaTime and FixedDeltaTime. Update samples real time each
 * frame for RealDeltaTime, and AnimateTime eases Time.timeScale toward defaultScale through an
 * iTween tween.
 */
using UnityEngine;

public class TimeController : MonoBehaviour
{
	public delegate void OnPauseChangeHandler(bool paused);
   public event OnPauseChangeHandler onPauseChange;

	private static TimeController instance;

	public float defaultScale = 1.0f; // Scale should match this
	public float speedUp = 0;
	public float maxScale = 3.0f;
	public bool scaleOnRealTime;

	private float prevRealTime;
	private float currentRealTime;
	private float _scale;
	private bool _paused;

	private TimeController ()
	{
		Paused = false;
		Scale = defaultScale;
	}

	public static TimeController Instance 
	{
		get{
			if(instance == null)
			{
				// Found by tag once and then cached, so one object tagged "TimeController" must
				// carry this component.
				instance = (TimeController)GameObject.FindGameObjectWithTag("TimeController").GetComponent(typeof(TimeController));
			}
			return instance;
		}
	}

	public void ResetTimeScale()
	{
		if(!Paused) Scale = defaultScale; // prevents setting timescale to 1 while paused
	}

	public float Scale
	{
		get{
			if(scaleOnRealTime) return Time.timeScale;
			else return _scale;
		}
		set{
			if(scaleOnRealTime) Time.timeScale = value;
			else _scale = value;
		}
	}
	
	public bool Paused
	{
		get{return _paused;}
		set{
         // Handlers run before _paused changes, so Paused still returns the old value inside them;
         // setting the same value raises nothing.
         if (_paused != value && onPauseChange != null)
         {
            onPauseChange(value);
         }
			_paused = value;
			if(scaleOnRealTime)
			{
				if(_paused) Time.timeScale = 0;
				else Time.timeScale = defaultScale;
			}
		}
	}

	public float DeltaTime{
		get{
			if(Paused) return 0;
			if(scaleOnRealTime) return Time.deltaTime;
			else return Time.deltaTime * Scale;
		}
	}

	public float FixedDeltaTime{
		get{
			if(Paused) return 0;
			if(scaleOnRealTime) return Time.fixedDeltaTime;
			else return Time.fixedDeltaTime * Scale;
		}
	}

	public float RealDeltaTime{
		// Before the second Update, prevRealTime is still 0, so this returns the whole time since
		// startup.
		get{ return currentRealTime - prevRealTime; }
	}

	public void Reset()
	{
		Scale = defaultScale;
	}

	public void Update()
	{
		prevRealTime = currentRealTime;
		currentRealTime = Time.realtimeSinceStartup;

		if(Paused) return;
	}
		
	public void AnimateTime(float time, float fromScale = -1f, float delay = 0f)
	{
		// Any negative value, including the default -1, starts the tween at 0.2.
		if(fromScale < 0)
			fromScale = 0.2f;
		
		Time.timeScale = fromScale;

		// Stopping the named tween first keeps two tweens from writing timeScale at once.
		iTween.StopByName(this.gameObject, "TimeAnimation");
		
		// "from" reads the timeScale just set, and ignoretimescale keeps the tween's pace
		// independent of the slowdown it is animating.
		iTween.ValueTo(this.gameObject, iTween.Hash(
			"name", "TimeAnimation",
			"from", Time.timeScale,
			"to", defaultScale,
			"time", time,
			"onupdate", "OnUpdateTimeAnimation",
			"onupdatetarget", this.gameObject,
			"oncomplete", "OnCompleteTimeAnimation",
			"oncompletetarget", this.gameObject,
			"easetype", iTween.EaseType.easeInCubic,
			"ignoretimescale", true,
			"delay", delay));
	}
	
	private void OnUpdateTimeAnimation(float val)
	{
		Time.timeScale = val;
	}
	
	private void OnCompleteTimeAnimation()
	{
		Time.timeScale = defaultScale;
	}
}
