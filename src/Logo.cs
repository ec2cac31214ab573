using UnityEngine;

public class Logo : MonoBehaviour {			
	public UIPanel logoHighlightPanel;
	public Vector4 range;	
	// Use this for initialization
	void Start () {		
		// Applied once at start, so later changes to range have no effect.
		logoHighlightPanel.clipRange = range;			
	}
	
	// Update is called once per frame
	void Update () {		
	}
}
