/*
 * Creates an Android Java object from the plugin class, calls its setNotification2 method, and
 * disposes of the object when the using block ends.
 */
using UnityEngine;



public class TestScript : MonoBehaviour {

	public void shareTextDemo(){
		Debug.Log ("---------------------- USE MY PLUGIN ----------------");
		using (AndroidJavaObject aj = new AndroidJavaObject("es.ixrotix.unitynotificationplugin.Notificator")) {
			aj.Call ("setNotification2");
		}
	}
}
