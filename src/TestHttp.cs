/*
 * Sends an HTTP request on start and logs the response text; when the loaded scene is Test, the
 * callback loads Test2.
 */
using UnityEngine;

public class TestHttp : MonoBehaviour {

	void Start () {
		HttpRequest hr = new HttpRequest ("http://www.baidu.com/", new HttpResponseCallback(test));
		hr.go ();
	}

	void Update () {
	
	}

	void test (HttpRequest r) {
		Debug.Log (r.www.text);
		if (Application.loadedLevelName == "Test") {
			Application.LoadLevel("Test2");
		}
	}
}
