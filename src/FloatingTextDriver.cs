/*
 * On click, spawns a copy of cashPrefab at this object's position and rotation, puts it under
 * parent and sets its scale to 32 by 32.
 */
using UnityEngine;

public class FloatingTextDriver : MonoBehaviour
{
	public Transform parent;
	public GameObject cashPrefab;	
	private Transform _t;
	private UILabel _lbl;

	public void OnClick()
	{			
		GameObject scorePre = Instantiate(cashPrefab, transform.position, transform.rotation) as GameObject;
		_t = scorePre.GetComponent<Transform>();
		_t.parent = parent;
		_lbl = scorePre.GetComponent<UILabel>();
		_lbl.transform.localScale = new Vector3(32,32, 1);
	}			
}
