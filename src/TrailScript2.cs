/*
 * Builds a ribbon mesh from a ring buffer of sections. In each frame that is not paused, Update
 * records the world positions of two helper objects as a new section. LateUpdate then rebuilds the
 * whole mesh, with one quad between each live section and the section it links back to. Sections
 * fade by trailDecay on each rebuild and are retired once they are nearly transparent. When the
 * generatingTrail setter turns the trail back on, the next section starts a new strip, so no quad
 * bridges the gap. AddTrail creates the component together with its two helper points on the
 * followed object.
 */
using UnityEngine;

/// <summary>
/// One stored ribbon edge: posl and posr are the two world points, and intensity becomes the alpha
/// and V coordinate of its vertices.
/// </summary>
public class TrailSection2 {
	public Vector3 pos = Vector3.zero;
	public Vector3 normal = Vector3.zero;
	public Vector4 tangent = Vector4.zero;
	public Vector3 posl = Vector3.zero;
	public Vector3 posr = Vector3.zero;
	public float intensity = 1;
	public float colorMod = 1.0f;
	/// <summary>
	/// Absolute, unwrapped index of the section this one connects back to. It is -1 when the
	/// section starts a strip or has faded out, and such sections are not drawn as quads.
	/// </summary>
	public int lastIndex = -1;
}

public class TrailScript2 : MonoBehaviour
{
	/// <summary>
	/// Read only in Start to size the array. AddSection and LateUpdate wrap indices by this value,
	/// so a larger value set after Start would index past the array.
	/// </summary>
	public int maxSections = 128;
	public Material material;
	public float markWidth = 0.1f;
	public GameObject leftPos;
	public GameObject rightPos;
	public Color trailColor = Color.white;
	/// <summary>
	/// Intensity lost per rebuild, scaled by Time.timeScale. At 0.1 and a time scale of 1, a
	/// section fades from 1 to below 0.01 in about ten frames.
	/// </summary>
	public float trailDecay = 0.1f;
	
	bool pGeneratingTrail = true;
	public bool generatingTrail{
		set
		{
			// Only a change from false to true starts a new strip. Setting true while already true
			// keeps connecting to the previous section.
			if(pGeneratingTrail == false && value == true){
				pFirstSectionInTrail = true;
			}
			pGeneratingTrail = value; 
			
		}
		
		get{
			return pGeneratingTrail;
		}
		
		
	}
	bool pFirstSectionInTrail = true;
		
	/// <summary>
	/// Number of sections ever added; it is never wrapped. Its value modulo maxSections is the slot
	/// that will be overwritten next.
	/// </summary>
	private int curNextNumSection = 0;
	private TrailSection2 curSection = null;
	
	
	TrailSection2[] trailSections;

	/// <summary>
	/// Set by Update and AddSection. While Data.pause is true, Update returns before setting it, so
	/// the mesh stays frozen and no section fades.
	/// </summary>
	bool updated = false;

	/// <summary>
	/// Adds a trail that follows aObject, drawn between two points markWidth apart on either side
	/// of it.
	/// </summary>
	public static TrailScript2 AddTrail(GameObject aObject)
	{
		// The helpers are parented to aObject, but the trail object stays at the scene root. The
		// mesh uses the helpers' world positions as its local vertices, so they line up only while
		// the trail keeps an identity transform. The helper offsets use the default markWidth,
		// because it is read before the caller can change it.
		TrailScript2 tTrail = new GameObject("Trail").AddComponent<TrailScript2>();
		tTrail.leftPos = new GameObject("TrailLeft");
		tTrail.leftPos.transform.parent = aObject.transform;
		tTrail.leftPos.transform.localPosition = new Vector3(-tTrail.markWidth * 0.5f, 0, 0);
		tTrail.rightPos = new GameObject("TrailRight");
		tTrail.rightPos.transform.parent = aObject.transform;
		tTrail.rightPos.transform.localPosition = new Vector3(tTrail.markWidth * 0.5f, 0, 0);
		return tTrail;
	}
 
	void Start()
	{
		trailSections = new TrailSection2[maxSections];
		for (int a = 0; a < maxSections; a++)
		{
			trailSections[a] = new TrailSection2();
		}
	
		if (gameObject.GetComponent<MeshFilter>() == null)
		{
			gameObject.AddComponent<MeshFilter>();
		}
		if (GetComponent<MeshFilter>().mesh == null)
		{
			GetComponent<MeshFilter>().mesh = new Mesh();
		}
		if (gameObject.GetComponent<MeshRenderer>() == null)
		{
			gameObject.AddComponent<MeshRenderer>();
		}
		gameObject.renderer.material = material;
	}
 
	public void Update()
	{
		if(Data.pause == true){ return;}
		else
		{
			if (leftPos != null && rightPos != null && generatingTrail)
			{
				// Always passes up as the normal and full intensity.
				AddSection(leftPos.transform.position, rightPos.transform.position, Vector3.up, 1);
			}
		}
		updated = true;
		
	}
 
	void AddSection(Vector3 aPosLeft, Vector3 aPosRight, Vector3 normal, float intensity)
	{
		// An intensity above 1 is clamped to 1. A negative intensity drops the section without
		// advancing the count.
		if (intensity > 1)
		{
			intensity = 1;
		}
		if (intensity < 0)
		{
			return;
		}
		
		// This creates a new branch
		curSection = trailSections[curNextNumSection % maxSections];
        curSection.pos = aPosLeft;
		curSection.normal = normal;
		curSection.intensity = intensity;
		curSection.colorMod = 0.0f;
		// The very first section gets no left or right points and no lastIndex. Because
		// pFirstSectionInTrail starts true, section 1 also starts a strip, so the zero points of
		// section 0 are never joined.
		if (curNextNumSection > 0)
		{
			TrailSection2 oldSection = trailSections[(curNextNumSection - 1) % maxSections];
			Vector3 tan = curSection.pos - oldSection.pos;
			// The binormal is the movement step crossed with the normal. Moving along +z with the
			// normal pointing up gives (-1,0,0), and a step of zero gives a zero vector.
			Vector3 binormal = Vector3.Cross(tan, normal).normalized;

			curSection.posl = aPosLeft;
			curSection.posr = aPosRight;

            curSection.tangent = new Vector4(binormal.x, binormal.y, binormal.z, 1.0f);

			if(pFirstSectionInTrail)
			{
				curSection.lastIndex = -1;
				pFirstSectionInTrail = false;
			}
			else
			{
				curSection.lastIndex = curNextNumSection - 1;
			}

			// Section 0 has no tangent of its own, so the second section copies its tangent back
			// to it.
			if (curNextNumSection == 1)
			{
				oldSection.tangent = curSection.tangent;
			}
		}
		curNextNumSection++;
 
		
		updated = true;
	}
 
	void LateUpdate()
	{
		if (!updated)
		{
			return;
		}

		updated = false;
		Mesh mesh = GetComponent<MeshFilter>().mesh;
		mesh.Clear();

		int numSections = 0;
		// Slots beyond the count are skipped until the buffer has wrapped once. This counting pass
		// and the filling pass below must use the same test, so that the arrays fit exactly.
		for (int a = 0; (a < curNextNumSection && a < maxSections); a++)
		{
			if (trailSections[a].lastIndex != -1)
			{
				// Example: with 128 slots and a count of 300, a section is drawn only if its
				// lastIndex is above 172. Both ends of the quad are then among indices 172 to 299,
				// which the buffer still holds.
				if (trailSections[a].lastIndex > curNextNumSection - maxSections)
				{
					numSections++;
				}
			}
		}
 		
		// Each drawn quad uses four vertices and six triangle indices.
		Vector3[] vertices = new Vector3[numSections * 4];
		Vector3[] normals = new Vector3[numSections * 4];
		Vector4[] tangents = new Vector4[numSections * 4];
		Color[] colors = new Color[numSections * 4];
		Vector2[] uv = new Vector2[numSections * 4];
		int[] triangles = new int[numSections * 6];
 
		numSections = 0;
		for (int a = 0; (a < curNextNumSection && a < maxSections); a++)
		{
			TrailSection2 curSection = trailSections[a];
			if (curSection.lastIndex != -1)
			{
				if (curSection.lastIndex > curNextNumSection - maxSections)
				{
					// Decrease intensity
					curSection.intensity = Mathf.Clamp01(curSection.intensity - (trailDecay*Time.timeScale));
					curSection.colorMod = curSection.colorMod + 0.025f;
					if(curSection.colorMod > 1.0f)
					{
						curSection.colorMod = 0.0f;
					}
					
                    // lastIndex is absolute, so it is wrapped to find the predecessor's slot.
                    TrailSection2 lastSection = trailSections[curSection.lastIndex % maxSections];

                    vertices[numSections * 4] = lastSection.posl;
                    vertices[numSections * 4 + 1] = lastSection.posr;
                    vertices[numSections * 4 + 2] = curSection.posl;
                    vertices[numSections * 4 + 3] = curSection.posr;

                    normals[numSections * 4] = lastSection.normal;
                    normals[numSections * 4 + 1] = lastSection.normal;
                    normals[numSections * 4 + 2] = curSection.normal;
                    normals[numSections * 4 + 3] = curSection.normal;

                    tangents[numSections * 4] = lastSection.tangent;
                    tangents[numSections * 4 + 1] = lastSection.tangent;
                    tangents[numSections * 4 + 2] = curSection.tangent;
                    tangents[numSections * 4 + 3] = curSection.tangent;
                    
                    // colors
					Color c0 = Color.white;
					c0.a = lastSection.intensity;
					Color c1 = Color.white;
					c1.a = curSection.intensity;
                    colors[numSections * 4] = c0;
                    colors[numSections * 4 + 1] = c0;
                    colors[numSections * 4 + 2] = c1;
                    colors[numSections * 4 + 3] = c1;

                    // U runs from 0 on the left edge to 1 on the right, and V is the section's
                    // current intensity.
                    uv[numSections * 4] = new Vector2(0, lastSection.intensity);
                    uv[numSections * 4 + 1] = new Vector2(1, lastSection.intensity);
                    uv[numSections * 4 + 2] = new Vector2(0, curSection.intensity);
                    uv[numSections * 4 + 3] = new Vector2(1, curSection.intensity);
                    
 
      				// Each quad is split into (old left, new left, old right) and (new left, new
      				// right, old right). The order of the slots sets the winding, and so which
      				// side faces the camera.
      				triangles[numSections * 6 + 0] = numSections * 4;
			        triangles[numSections * 6 + 2] = numSections * 4 + 1;
			        triangles[numSections * 6 + 1] = numSections * 4 + 2;
			 
			        triangles[numSections * 6 + 3] = numSections * 4 + 2;
			        triangles[numSections * 6 + 5] = numSections * 4 + 1;
			        triangles[numSections * 6 + 4] = numSections * 4 + 3;
                    
                    numSections++;
					
					// A section is retired once it falls below 0.01. The quad built this frame is
					// its last.
					if(curSection.intensity < 0.01){curSection.lastIndex = -1;}
				}
			}
		}
		
		mesh.vertices = vertices;
		mesh.normals = normals;
		mesh.tangents = tangents;
		mesh.triangles = triangles;
		mesh.colors = colors;
		mesh.uv = uv;
	}
	
	/// <summary>
	/// Parabola that is 1 at x=0 and 0 for |x| of 1 or more. For example, x=0.5 gives 0.75.
	/// </summary>
	float Bump(float x)
	{
		if (Mathf.Abs(x) > 1)
		{
			return 0;
		}
		return 1-x*x;
	}
 

    /// <summary>
    /// Ignores t, and doubles a to get the alpha.
    /// </summary>
    private Color Custom(float t, float a)
    {
        Color result = trailColor;
        result.a = 2.0f * a;

        return result;
    }

	private Color BlueWhite(float t, float a)
	{
		Color result;
		result.r = 0.5f;
		result.g = 1.0f;
		result.b = 0.5f;
		result.a = 2.0f * a;

		return result;
	}

	/// <summary>
	/// Red peaks at t=0 and t=0.75, green at 0.5, and blue at 0.25 and 1. For example, t=0.5 gives
	/// r=0, g=1, b=0.
	/// </summary>
	private Color RainBow(float t, float a)
	{
		Color result;
		result.r = Bump(4.0f * (t - 0.75f)) + Bump(4.0f * (t));
		result.g = Bump(4.0f * (t - 0.50f));
		result.b = Bump(4.0f * (t - 0.25f)) + Bump(4.0f * (t - 1.0f));
        result.a = a;

		return result;
	}
}
