using UnityEngine;

/// <summary>
/// Under SelriVo branding, adds the brand prefab beside the BrandingButton child and hides that
/// child.
/// </summary>
public class BrandingButtonSelriVo : MonoBehaviour 
{
	private GameObject miniBranding = null;
	
	#region MONOBEHAVIOUR

	/// <summary>
	/// Gets called whenever the object becomes active and enabled
	/// </summary>
	private void OnEnable()
	{
		// We don't want to create another miniBranding if it already exists or if the Branding is not SelriVo
		if( Data.branding != "SelriVo" || miniBranding != null )
		{
			return;
		}
		
		// As the old button contains key functionality, rather than rebuilding it manually, just hide the asset
		GameObject oldButton = transform.Find( "BrandingButton" ).gameObject;
		
		// Calculate the direction in which the button should go (depending on where it is placed)
		int direction = -1;
		if( oldButton.transform.position.x < 0 )
		{
			direction = 1;
		}
		
		// Add the new branding
		miniBranding = Loader.LoadGameObject( "Shared", "2D/BrandingSelriVo_Prefab" );
		miniBranding.transform.parent = this.gameObject.transform;
	
		// Smaller buttons on Loading Screen
		if( this.gameObject.transform.root.gameObject.name == "Loader" )
		{
			// Offset sign follows direction. An old button at x of 0 or more gives -90 here and
			// -180 on the menu.
			miniBranding.transform.localPosition = new Vector3( 90 * direction, -50, 0 );
			miniBranding.transform.localScale = Vector3.one;
			
			// Get all buttons which need a fallback
			Transform[] buttons = this.gameObject.GetComponentsInChildren<Transform>();
			
			// The list includes this object, the still-active old button and the new prefab's
			// children, so each of them gets a fallback button.
			foreach( Transform button in buttons )
			{
				button.gameObject.AddComponent<SelriVoFallbackButton>();
			}
		}
		// Slightly bigger buttons on main menu
		else
		{
			miniBranding.transform.localPosition = new Vector3( 180 * direction, -100, 0 );
			miniBranding.transform.localScale = Vector3.one * 2;
		}
		
		// Every UIButtonMessage below, including those in the new prefab, is retargeted to the
		// Interface object. Find searches only active objects.
		GameObject interfaceObject = GameObject.Find( "Interface" );
		
		UIButtonMessage[] buttonScripts = this.gameObject.GetComponentsInChildren<UIButtonMessage>();
		
		foreach( UIButtonMessage _buttonScript in buttonScripts )
		{
			_buttonScript.target = interfaceObject;
		}
		
		// Hide the old button
		oldButton.SetActive( false );
	}
	
	#endregion
}
