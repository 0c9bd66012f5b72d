/*
 * Controls two spa-scene effects: opacity layers on the head model's procedural material and the
 * alpha of a water mesh's material. Init runs from Start, finds both objects by tag and by name,
 * keeps their materials and starts the zangji layer fully opaque. Each property setter writes its
 * value to the material and caches it, so each getter returns the last value set rather than
 * reading the material.
 */
using UnityEngine;
using TabTale;
using TabTale.Zenmenia;

public class SpaWaterTracescontrol : GameView
{

	private GameObject mHead;

	private SkinnedMeshRenderer mHeadRenderer;
	
	private Material mHeadMaterial;

	private GameObject mWater;

	private SkinnedMeshRenderer mWaterSMR;

	private Material mWaterMat;

	public ProceduralMaterial proMat;

	private ProceduralPropertyDescription[] mPropertyDescriptions;

	private bool isStart;

	private float setApha;

	private float setMA;

	[Inject]
	public GameMainController m_MainCtrl { get; set; }

	protected override void Start ()
	{
		base.Start ();
		Init ();
	}

	// Use this for initialization
	private void Init ()
	{
		mHead = GameObject.FindWithTag("Head_Model");
	
		mHeadRenderer = mHead.GetComponent<SkinnedMeshRenderer>();
		// Renderer.material hands back a per-renderer instance, so these edits don't change the
		// shared asset.
		mHeadMaterial = mHeadRenderer.material;

		// The head material must be a ProceduralMaterial. The cast gives null otherwise and the
		// next line throws.
		proMat = mHeadMaterial as ProceduralMaterial;
		mPropertyDescriptions = proMat.GetProceduralPropertyDescriptions();

		proMat.SetProceduralFloat("zangji_Opacity", 1);
		// Procedural texture changes only appear after a rebuild, so each opacity write here is
		// followed by RebuildTexturesImmediately.
		proMat.RebuildTexturesImmediately();
		
		mWater = GameObject.Find("body_shui");
		
		mWaterSMR = mWater.GetComponent<SkinnedMeshRenderer>();
		
		mWaterMat = mWaterSMR.material;
	
	}

	public void switchMat ()
	{
		// Hides both the zangji and simao layers with a single rebuild.
		proMat.SetProceduralFloat("zangji_Opacity", 0);
		
		proMat.SetProceduralFloat("simao_Opacity", 0);
		
		proMat.RebuildTexturesImmediately();
	}

	public float setMatApha
	{
		set
		{
			// Only the alpha of _TintColor changes, and the RGB values are kept.
			Color c = mWaterMat.GetColor("_TintColor");
			c.a = value;
			
			mWaterMat.SetColor("_TintColor", c);
			
			setApha = value;
			
		}
		get
		{
			return setApha;
		}
	}

	public float setFloat
	{
	
		set
		{
		
			proMat.SetProceduralFloat("simao_Opacity", value);
			
			proMat.RebuildTexturesImmediately();
			
			setMA = value;
		}
		
		get
	
		{
		
			return setMA;
		
		}
	
	}

}
