/*
 * Runs the spa scene. On play it spawns the current character as the tap target and hides the main
 * character. It also loads a cleanser model under the player and rebinds that model's skinned mesh
 * to the player's own bones. When the process bar finishes, it plays a win animation followed by a
 * loop and a camera move. Taps arrive through the injected tap signal, and the check button opens
 * a popup. Static properties lazily create guide managers under the UI canvas, and these are
 * shared by all instances.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace TabTale.Zenmenia
{
	public class GameSpaSceneManager : CCSceneBase 
	{
		[Inject]
		public TapGestureSignal tapGestureSignal					{ get; set; }


		[SerializeField]
		private Material mNeedChangeMaterial;
		public Transform waterParent;
		public SkinnedMeshRenderer srcSmr;

		protected override void AddListeners ()
		{
			base.AddListeners ();
			tapGestureSignal.AddListener(OnSceneTap);
		}
		
		protected override void RemoveListeners ()
		{
			// Removes the listener before calling base, mirroring the order in AddListeners.
			tapGestureSignal.RemoveListener(OnSceneTap);
			base.RemoveListeners ();
		} 

		private void OnSceneTap(TapGesture pTapGesture)
		{
			// Taps are ignored unless the scene is in play and no UI element is being touched.
			if (GameMainController.SceneStaus != SceneStatus.Play)
				return;

			if (m_MainController.IsUGUITouched)
				return;

			if (m_CharacterManager.TargetCharacter.PlayTouch ())
				return;

		}

		protected override void PlayInit ()
		{
			base.PlayInit ();

			// mControl has to be set here because OnProcessFinish and PlayFinishAnim use it later.
			mControl = CCCharacterControl.CreateCharacter (GameData.CurCharaterID,this.transform);
			m_CharacterManager.TargetCharacter = mControl;
			mControl.Animation.SetAnimationData (new SPAAnimationData ());
			mControl.Animation.SwitchAnimation();

			m_CharacterManager.MainCharacter.gameObject.SetActive (false);


			GameProcessBarManager mProcessbar = GameMainController.UICamera.GetComponentInChildren<GameProcessBarManager>();
			mProcessbar.onFinish = OnProcessFinish;



			GameObject.FindWithTag("Player").GetComponent<CapsuleCollider>().center = new Vector3(0.15f, 0.22f, 0.21f);

			Transform shuishou = CCLoad.Load<Transform>("cleanser_001",GameObject.FindWithTag("Player").transform);

			SkinnedMeshRenderer shuishouRenderer = shuishou.GetComponentInChildren<SkinnedMeshRenderer>();
			
			// For each bone of the loaded mesh, takes the first transform under Player(Clone) with
			// the same name. Null entries are skipped and bones with no match are dropped, so the
			// new array holds only matched bones, in the mesh's bone order.
			Transform[] chileTran = GameObject.Find("Player(Clone)").GetComponentsInChildren<Transform>();
			
			List<Transform> tranToGet = new List<Transform>();
			
			foreach(Transform searchedTran in shuishouRenderer.bones)
			{
				foreach(Transform tranToSearch in chileTran)
				{
					if(searchedTran != null && tranToSearch != null)
					{
						if(searchedTran.name != tranToSearch.name)
							continue;
						tranToGet.Add(tranToSearch);
						break;
					}
				}
			}
			
			shuishouRenderer.bones = tranToGet.ToArray();
		}

		private void setNewMaterial(GameObject go){
			Renderer[] childrenRenderer = go.GetComponentsInChildren<Renderer>();
			for (int i = 0; i < childrenRenderer.Length; i++) {
				
				Renderer mRen = childrenRenderer [i];
				int length = mRen.materials.Length;
				for(int j = 0; j < length;j++){
					// Compares by shader name; assigning .material replaces only the renderer's
					// first material.
					if(string.Equals(mRen.materials[j].shader.name,"FurFX/Mobile/FurFX Advanced 20 Layer")){
						mRen.material = mNeedChangeMaterial;
					}
				}
			}
		}

		private void OnProcessFinish()
		{
			StartCoroutine (PlayFinishAnim());

			ShowCameraAnim(mControl.gameObject);
		}

		IEnumerator PlayFinishAnim()
		{
			// Auto-switching is off while the win clip plays to its end, then the loop starts and
			// auto-switching is turned back on.
			mControl.Animation.SetAutoSwithEnable(false);
			yield return StartCoroutine(mControl.Animation.StartPlay(m_MainController.gameData.CA_SPA_Win));
			mControl.Animation.PlayAnimation(m_MainController.gameData.CA_SPA_Win_Loop);
			mControl.Animation.SetAutoSwithEnable(true);
		}

		protected override void OnButtonClick(CCButton button)
		{
			base.OnButtonClick(button);
			
			GameButtonID id = button.ButtonID;
			
			switch (id) 
			{
				
			case GameButtonID.Scene_Check:
				ShowCheckPopup();
				break;
			}
		}

		private void ShowCheckPopup()
		{
			m_MainController.ShowPopup("spa_check_popup",IModalMaskType.Masked);
		}


		private static CCGuideManager m_Guide;
		private static CCGuideManager[] m_Guides;

		private CCCharacterControl mControl;

		/// <summary>
		/// Created once under the tagged UI canvas and kept in a static field across scene
		/// instances.
		/// </summary>
		public static CCGuideManager guide
		{
			get 
			{
				if (m_Guide==null)
				{
					Transform mUI = GameObject.FindWithTag("Canvas_UI").transform;
					m_Guide = CCGuideManager.Create(mUI);
				}
				
				return m_Guide;
			}
		}

		public static CCGuideManager[] guides 
		{
			get 
			{
				if (m_Guides == null)
				{
					m_Guides = new CCGuideManager[6]
					{
						CCGuideManager.Create(GameObject.FindWithTag("Canvas_UI").transform),
						CCGuideManager.Create(GameObject.FindWithTag("Canvas_UI").transform),
						CCGuideManager.Create(GameObject.FindWithTag("Canvas_UI").transform),
						CCGuideManager.Create(GameObject.FindWithTag("Canvas_UI").transform),
						CCGuideManager.Create(GameObject.FindWithTag("Canvas_UI").transform),
						CCGuideManager.Create(GameObject.FindWithTag("Canvas_UI").transform)
					};
				}

				// If any of the six is null, which includes destroyed Unity objects, all six are
				// created again.
				foreach (CCGuideManager guide in m_Guides)
				{
					if(guide == null)
					{
						m_Guides = new CCGuideManager[6]
						{
							CCGuideManager.Create(GameObject.FindWithTag("Canvas_UI").transform),
							CCGuideManager.Create(GameObject.FindWithTag("Canvas_UI").transform),
							CCGuideManager.Create(GameObject.FindWithTag("Canvas_UI").transform),
							CCGuideManager.Create(GameObject.FindWithTag("Canvas_UI").transform),
							CCGuideManager.Create(GameObject.FindWithTag("Canvas_UI").transform),
							CCGuideManager.Create(GameObject.FindWithTag("Canvas_UI").transform)
						};	
						break;
					}
				}

				return m_Guides;
			}
		}

		public static void HideGuides()
		{
			// Does nothing if the guides were never created.
			if (m_Guides != null)
			{
				foreach (CCGuideManager guide in m_Guides) 
				{
					guide.Hide();
				}
			}
		}
	}
}
