/*
 * Lazily creates one T component on a shared GameObject, found or made by name, the first time
 * Instance is read.
 */
using UnityEngine;

public class AutoInstantiatingSingleton<T> : MonoBehaviour where T : AutoInstantiatingSingleton<T> {

	static T _instance;
    static string GameObjectName = "AutoInstantiatingSingletons";

	public static T Instance {
    get {
			// Unity's null check is also true once the component is destroyed, so a new one gets
			// added.
			if (_instance == null) {
        var parentObject = GameObject.Find(GameObjectName);
        if (parentObject == null) {
          parentObject = new GameObject(GameObjectName);
        }
				_instance = parentObject.AddComponent<T>();
			}
			return _instance;
		}
	}
}
