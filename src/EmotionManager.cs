/*
 * Drives a six-slot emotion picker that pops up next to a selected character and copies the chosen
 * expression onto that character. Start hides the menu, collects its PickController slots and
 * binds slots 0 to 5 to ChangeFace. ShowMenu only acts while holding is true: it stores the
 * character, fills every slot with that character's head, hair and per-slot face parts, and places
 * the menu beside the character. A click on a slot plays a voice clip chosen by character type,
 * copies the slot's face, mouth, eyes and makeup sprites onto the character, and then calls
 * HideEmotionUI. HideEmotionUI clears the selection and puts the menu back under its original
 * parent.
 */
using UnityEngine;
using System.Collections.Generic;
namespace Zalmera
{
	public class EmotionManager : MonoBehaviour
	{
		//---------------------------------------------------------------
		// Internal Data Types																																				 
		//---------------------------------------------------------------
		[System.Serializable]
		public class EmotionSound
		{
			public AudioClip Adult;
			public AudioClip Teen;
			public AudioClip Kid;
		}

		//---------------------------------------------------------------
		// Singleton	                                         																				 
		//---------------------------------------------------------------
		public static EmotionManager Instance;
		/// <summary>
		/// Sets the static Instance, so the last EmotionManager to wake is the one other code
		/// reaches.
		/// </summary>
		void Awake() {
			Instance = this;
		}

		/// <summary>
		/// Played by name through SoundManager on every ShowMenu; if no clip is assigned, the
		/// string "No audio" is passed instead.
		/// </summary>
		public AudioClip audioShow;
		/// <summary>
		/// Indexed by the emotion slot 0 to 5 in ChangeFace: Adult serves DAD, Teen serves TEENBOY
		/// and Kid serves BOY, so there must be an entry for every slot that can be clicked.
		/// </summary>
		public List<EmotionSound> maleSound;
		/// <summary>
		/// Same slot indexing as maleSound, used for MOM, TEENGIRL and GIRL.
		/// </summary>
		public List<EmotionSound> femaleSound;

		//---------------------------------------------------------------
		// Accesors, Delegates  																																 
		//---------------------------------------------------------------
		public CharController selectedCharacter { get; set; }

		/// <summary>
		/// Read only by HideAfter, where zero or a negative value schedules nothing.
		/// </summary>
		[Tooltip("If this is 0 it won't autohide, else it will hide in x seconds.")]
		public float selfHideIn;

		/// <summary>
		/// ShowMenu does nothing unless this is true, and this class never sets it.
		/// </summary>
		[HideInInspector]
		public bool holding;
		
		public int clicked;
		
		/// <summary>
		/// Filled in Start in hierarchy order, including inactive slots; entries 0 to 5 match the
		/// six click handlers and the pos given to ChangeFace.
		/// </summary>
		private List<PickController> emotionPickController;
		
		//---------------------------------------------------------------
		// Private Members																																	 
		//---------------------------------------------------------------	
		private Transform firstParent;

		/// <summary>
		/// Clamps the menu's world y to the range 5.9 to 9.4 on every physics step, which overrides
		/// ShowMenu's placement. For example, a character at y 1 gets a target y of 1 + 3.5 = 4.5,
		/// which is raised to 5.9.
		/// </summary>
		void FixedUpdate()
		{
			if (this.gameObject.activeSelf) {
				this.transform.position = new
					Vector3(this.transform.position.x, Mathf.Clamp(this.transform.position.y, 5.9f, 9.4f), this.transform.position.z);
			}
		}

		void Start()
		{
			// The parent is stored before the menu can be moved, so HideEmotionUI can put it back
			// under the same parent.
			this.firstParent = this.transform.parent;
			this.gameObject.SetActive(false);
			this.emotionPickController = new List<PickController>();

			// Passing true includes inactive children, so the slots are found even though the
			// object was just deactivated.
			foreach (PickController item in GetComponentsInChildren<PickController>(true)) {
				this.emotionPickController.Add(item);
			}

			// At least six PickController children are required; with fewer, indexing the list
			// throws ArgumentOutOfRangeException.
			this.emotionPickController[0].OnMouseDown += HandleEmotionPickMouseDown0;

			this.emotionPickController[1].OnMouseDown += HandleEmotionPickMouseDown1;

			this.emotionPickController[2].OnMouseDown += HandleEmotionPickMouseDown2;

			this.emotionPickController[3].OnMouseDown += HandleEmotionPickMouseDown3;

			this.emotionPickController[4].OnMouseDown += HandleEmotionPickMouseDown4;

			this.emotionPickController[5].OnMouseDown += HandleEmotionPickMouseDown5;

		}

		//---------------------------------------------------------------
		// ShowMenu	                                         																		 
		//
		// Shows menu on character position.																 
		//---------------------------------------------------------------
		public void ShowMenu(CharController character, Vector3 charPosition)
		{
			if (this.holding) {
				// Cancels a pending auto-hide from HideAfter, so an old timer cannot close a menu
				// that has just been reopened.
				this.CancelInvoke("HideEmotionUI");

				this.selectedCharacter = character;
				SoundManager.Instance.Play(SoundManager.SoundType.Effect, this.audioShow ? this.audioShow.name : "No audio");
				this.transform.localScale = new Vector3(1.65f, 1.65f, 1);
				gameObject.SetActive(true);
				// This must run after selectedCharacter is set and the object is active, because
				// PopulateEmotion reads the character's Emotion and only finds active slots.
				PopulateEmotion();

				// The vertical offset is 2 by default. For a character below y 4 it becomes y +
				// 2.5, so y 3 gives 5.5 and y 0 gives 2.5; FixedUpdate then clamps the result.
				var distanceFromTop = 2f;
				if (charPosition.y < 4) {
					distanceFromTop = charPosition.y + 2.5f;
				}

				// A character left of the camera gets the menu 2.5 units to its right, and any
				// other character gets it 2.5 units to its left.
				if (this.selectedCharacter.transform.position.x < Camera.main.transform.position.x) {
					gameObject.transform.position = selectedCharacter.transform.position + new Vector3(2.5f, distanceFromTop, 0);
				} else {
					gameObject.transform.position = selectedCharacter.transform.position + new Vector3(-2.5f, distanceFromTop, 0);
				}

				GetComponent<Animator>().Play("emotion_pop_up");
				this.clicked = 0;
			}
		}

		/// <summary>
		/// Schedules HideEmotionUI after selfHideIn seconds; ShowMenu and HideEmotionUI both cancel
		/// this timer.
		/// </summary>
		public void HideAfter()
		{
			if (this.selfHideIn > 0) {
				this.Invoke("HideEmotionUI", this.selfHideIn);
			}
		}

		//---------------------------------------------------------------
		// HideEmotionUI	                                         																 
		//																																		 
		// Hides the emotions ui.																	 
		//---------------------------------------------------------------
		public void HideEmotionUI()
		{
			// Cancelling first means a direct call, such as the one from ChangeFace, leaves no
			// timed hide pending.
			this.CancelInvoke("HideEmotionUI");
			this.GetComponent<Animator>().Play("emotion_preSetup");
			this.transform.parent = this.firstParent;
			// The null check covers a hide with nothing selected, such as a second call in a row.
			if (null != this.selectedCharacter) {
				this.selectedCharacter.GetComponent<PickController>().RecalculateBounds();
			}
			this.selectedCharacter = null;
			this.gameObject.SetActive(false);
			this.transform.eulerAngles = Vector3.zero;
		}

		//---------------------------------------------------------------
		// PopulateEmotion	                                         								 
		//
		// Populate emotion.																					 
		//---------------------------------------------------------------
		private void PopulateEmotion()
		{
			// Inactive slots are excluded here, so slot i matches emotionPickController[i] only
			// while all six are active. The index i also selects faces[i] and mouths[i], so both
			// need one entry per slot.
			var list = this.gameObject.GetComponentsInChildren<PickController>();

			for (int i = 0; i < list.Length; i++) {
				// Change sprite and asign values.
				list[i].transform.GetChild(0).GetComponent<SpriteRenderer>().sprite = selectedCharacter.GetComponent<Emotion>().characterHead.sprite;

				// Change sprite and asign values.
				list[i].transform.GetChild(1).GetComponent<SpriteRenderer>().sprite = selectedCharacter.GetComponent<Emotion>().faces[i];

				// Each slot's children are laid out as 0 head, 1 face, 2 hair, 3 mouth, 4 eyes and
				// 5 eye makeup, and ChangeFace reads children 1, 3, 4 and 5 back.
				list[i].transform.GetChild(2).transform.localPosition = new Vector3(0, 0.54f, list[i].transform.GetChild(2).transform.localPosition.z);
				list[i].transform.GetChild(2).GetComponent<SpriteRenderer>().sprite = selectedCharacter.GetComponent<Emotion>().hairContainer.GetComponent<SpriteRenderer>().sprite;
				list[i].transform.GetChild(2).GetComponent<SpriteRenderer>().color = selectedCharacter.GetComponent<Emotion>().hairContainer.GetComponent<SpriteRenderer>().color;

				// Change sprite and asign values.
				list[i].transform.GetChild(3).GetComponent<SpriteRenderer>().sprite = selectedCharacter.GetComponent<Emotion>().mouths[i];
				// Change color to mouth.
				list[i].transform.GetChild(3).GetComponent<SpriteRenderer>().color = selectedCharacter.GetComponent<Emotion>().characterMouth.color;

				// Only slot 1 gets the laughing eyes and makeup; every slot tints its makeup with
				// the character's current eye-makeup colour.
				if (i != 1) {
					list[i].transform.GetChild(4).GetComponent<SpriteRenderer>().sprite = selectedCharacter.GetComponent<Emotion>().NormalEyes;
					list[i].transform.GetChild(5).GetComponent<SpriteRenderer>().sprite = selectedCharacter.GetComponent<Emotion>().NormalMakeup;
					// Change color to eyeMakeup.
					list[i].transform.GetChild(5).GetComponent<SpriteRenderer>().color = selectedCharacter.GetComponent<Emotion>().CharacterEyeMakeup.color;
				} else {
					// Change Eyes/
					list[i].transform.GetChild(4).GetComponent<SpriteRenderer>().sprite = selectedCharacter.GetComponent<Emotion>().LaughingEyes;
					
					// Change makeup
					list[i].transform.GetChild(5).GetComponent<SpriteRenderer>().sprite = selectedCharacter.GetComponent<Emotion>().LaughingMakeup;
					
					// Change makeup color
					list[i].transform.GetChild(5).GetComponent<SpriteRenderer>().color = selectedCharacter.GetComponent<Emotion>().CharacterEyeMakeup.color;

				}
			}
		}

		/// <summary>
		/// Each of these handlers forwards the one slot index it was bound to in Start.
		/// </summary>
		private void HandleEmotionPickMouseDown0()
		{
			this.ChangeFace(0);
		}

		private void HandleEmotionPickMouseDown1()
		{
			this.ChangeFace(1);
		}

		private void HandleEmotionPickMouseDown2()
		{
			this.ChangeFace(2);
		}

		private void HandleEmotionPickMouseDown3()
		{
			this.ChangeFace(3);
		}

		private void HandleEmotionPickMouseDown4()
		{
			this.ChangeFace(4);
		}

		private void HandleEmotionPickMouseDown5()
		{
			this.ChangeFace(5);
		}

		//---------------------------------------------------------------
		// Change Face																			 
		//
		// Change Face.																					 
		//---------------------------------------------------------------
		void ChangeFace(int pos)
		{
			// Change Audio.
			if (selectedCharacter.CharType == CharController.CharacterType.DAD) {
				// The voice clip is picked by character type and slot; a type outside these six
				// plays nothing, and a null clip sends "No audio".
				SelectAudio(maleSound[pos].Adult);
			} else if (selectedCharacter.CharType == CharController.CharacterType.TEENBOY) {
				SelectAudio(maleSound[pos].Teen);
			} else if (selectedCharacter.CharType == CharController.CharacterType.BOY) {
				SelectAudio(maleSound[pos].Kid);
			} else if (selectedCharacter.CharType == CharController.CharacterType.MOM) {
				SelectAudio(femaleSound[pos].Adult);
			} else if (selectedCharacter.CharType == CharController.CharacterType.TEENGIRL) {
				SelectAudio(femaleSound[pos].Teen);
			} else if (selectedCharacter.CharType == CharController.CharacterType.GIRL) {
				SelectAudio(femaleSound[pos].Kid);
			}
			// Character Face.
			this.selectedCharacter.GetComponent<Emotion>().characterFace.sprite = this.emotionPickController[pos].transform.GetChild(1).GetComponent<SpriteRenderer>().sprite;

			// Character Mouth.
			this.selectedCharacter.GetComponent<Emotion>().characterMouth.sprite = this.emotionPickController[pos].transform.GetChild(3).GetComponent<SpriteRenderer>().sprite;
			// Character Eyes.
			this.selectedCharacter.GetComponent<Emotion>().CharacterEyes.sprite = this.emotionPickController[pos].transform.GetChild(4).GetComponent<SpriteRenderer>().sprite;
			// Character Eye makeup.
			this.selectedCharacter.GetComponent<Emotion>().CharacterEyeMakeup.sprite = this.emotionPickController[pos].transform.GetChild(5).GetComponent<SpriteRenderer>().sprite;

			// Disable blink in case it's an angry face.
			if (this.emotionPickController[pos].transform.GetChild(1).GetComponent<SpriteRenderer>().sprite.name.Contains("04")) {
				// A face sprite whose name contains "04" turns blinking off, and any other face
				// turns it back on, so switching away from that face restores blinking.
				selectedCharacter.GetComponentInChildren<EyeBlinking>().Disable();
			} else {
				selectedCharacter.GetComponentInChildren<EyeBlinking>().Enable();
			}

			// Choosing an emotion always closes the menu, which also clears selectedCharacter.
			HideEmotionUI();
		}

		void SelectAudio(AudioClip audio)
		{
			SoundManager.Instance.Play(SoundManager.SoundType.Effect, audio ? audio.name : "No audio");
		}

		/// <summary>
		/// Affects active child renderers only; every one gets the given layer and sorting order
		/// 2000.
		/// </summary>
		public void SetSortingLayerTo(string sortingLayerName)
		{
			var comps = this.GetComponentsInChildren<SpriteRenderer>();

			foreach (var item in comps) {
				item.sortingLayerName = sortingLayerName;
				item.sortingOrder = 2000;
			}
		}
	}
}
