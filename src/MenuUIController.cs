/*
 * Base class for menus driven by game state events. Init caches the Canvas, Animator and
 * CanvasGroup, registers with the game state manager and applies the inspector visibility without
 * animation. Show and Hide are guarded by the visible flag, so repeated calls do nothing. An
 * animated hide leaves the object active until OnHideAnimationCompleted deactivates it and runs
 * the callback given to ShowMenu.
 */
using System;
using UnityEngine;
using DarkTonic.MasterAudio;

public class MenuUIController : MonoBehaviour, IGameStateObserver {

	public GameStateType gameState = GameStateType.NONE;

	protected Animator animator;
	protected CanvasGroup canvasGroup;
	private Canvas canvas;
	
	protected bool init;
	
	public bool visible = false;

	public string openMenuSound;
	public string closeMenuSound;

	protected Action<MenuUIController> onHideCallback;

	/// <summary>
	/// Safe to call more than once; the init flag makes later calls return at once, so both
	/// MenusUIManager and OnGameStateInit can call it.
	/// </summary>
	public virtual void Init () {

		if(init)
			return;

		canvas = GetComponent<Canvas>();
		animator = GetComponent<Animator>();
		canvasGroup = GetComponent<CanvasGroup>();

		if(canvasGroup != null)
			canvasGroup.alpha = 0f;

		if(gameState != GameStateType.NONE)
			GameStateManager.Instance.AttachObserver(gameState, this);

		// The flag is flipped first so the visibility guard in Show or Hide passes and the
		// inspector state is applied instantly.
		if(!visible){
			visible = true;
			Hide(false);
		}else{
			visible = false;
			Show (false);
		}

		init = true;
	}

	public void ShowMenu(Action<MenuUIController> onHideCallback) {

		this.onHideCallback = onHideCallback;
		Show(true);
	}

	public virtual void OnGameStateInit(GameStateType type){
		 Init ();
	}
	
	public virtual void OnGameStatePlay (GameStateType type){}
	
	public virtual void OnGameStateStop (GameStateType type){}
	
	public virtual void OnGameStatePause (GameStateType type){}
	
	public virtual void OnGameStateResume (GameStateType type){}
	
	public virtual void OnGameStateDestroy (GameStateType type){}

	public virtual void OnGameStateEvent(GameStateType type, GameStateEventType ev, object arg){}
	
	public virtual void Show (bool animate = true)
	{
		if(!visible){
			// Show also sets itself as the manager's current menu, so MenusUIManager must be
			// findable by tag whenever a menu is shown.
			gameObject.SetActive(true);
			if(canvas != null) canvas.enabled = true;
			if(animate && animator != null){
				animator.Play("Show",-1,0);

				if(!string.IsNullOrEmpty(openMenuSound)){
					MasterAudio.PlaySound(openMenuSound);
				}
			}
			visible = true;
			MenusUIManager.Instance.currentMenu = this;
			OnShow ();
			
		}
	}

	protected virtual void OnShow(){}

	protected virtual void OnHide (){}
	
	public virtual void Hide (bool animate = true)
	{
		if(visible){
			// With animation the object stays active; only OnHideAnimationCompleted deactivates it
			// and runs the hide callback. Without animation it is deactivated here and the
			// callback is not called.
			if(animate && animator != null){
				animator.Play("Hide");

				if(!string.IsNullOrEmpty(closeMenuSound)){
					MasterAudio.PlaySound(closeMenuSound);
				}
			}
			else{
				gameObject.SetActive(false);
				if(canvas != null) canvas.enabled = false;
			}
			visible = false;
			OnHide();
		}
	}

	public virtual void OnShowAnimationCompleted(){}

	public virtual void OnHideAnimationCompleted(){
		gameObject.SetActive(false);
		if(canvas != null) canvas.enabled = false;
		// The callback is not cleared, so it runs again on every later animated hide.
		if(onHideCallback != null){
			onHideCallback(this);
		}
	}
}
