/*
 * Tag-located singleton holding the menu currently shown and some shared menu objects. On Awake it
 * initialises every menu component found on its direct children; deeper descendants are not
 * visited.
 */
using System;
using UnityEngine;

public class MenusUIManager : MonoBehaviour {

	static MenusUIManager _instance = null;
	public static MenusUIManager Instance { get {
			
			// A failed lookup returns null and is retried on the next access; a found instance is
			// cached.
			if(_instance == null){
				
				GameObject obj = GameObject.FindGameObjectWithTag("MenusUIManager");
				if(obj != null){
					_instance = obj.GetComponent<MenusUIManager>();
				}
			}
			
			return _instance; }
	}

	public GameObject tranceBackground;

	[NonSerialized]
	public MenuUIController currentMenu;

	public GiftAnimationUIController giftAnimationMenu;

	void Awake () {

		for (int i = 0; i < transform.childCount; i++) {
			MenuUIController menu = transform.GetChild(i).GetComponent<MenuUIController>();
			if(menu != null)
				menu.Init();
		}
	}
}
