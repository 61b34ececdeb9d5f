/*
 * Loading screen menu that registers its tag-found instance during Awake and then runs the shared
 * menu setup; showing and hiding defer entirely to the base menu behaviour.
 */
using UnityEngine;

public class LoadingScreenUIController : MenuUIController {

	static LoadingScreenUIController _instance = null;
	public static LoadingScreenUIController Instance { get {
			
			if(_instance == null){
				
				GameObject obj = GameObject.FindGameObjectWithTag("LoadingScreenUIController");
				if(obj != null){
					_instance = obj.GetComponent<LoadingScreenUIController>();
				}
			}
			
			return _instance; }
	}

	void Awake(){
		// Reading the property runs the tag lookup so the cached instance is filled before Init
		// runs.
		_ = Instance;
		Init ();
	}
	
	public override void Show (bool animate = true)
	{
		base.Show(animate);
	}

	public override void Hide (bool animate = true)
	{
		base.Hide(animate);
	}
}
