/*
 * Runs a three-base competition. Characters placed on the left, middle and right containers are
 * watched through their CompetitionTimer. When all three bases are filled and every timer is at or
 * below zero, StartCompetition is scheduled one second later. It locks the menus and camera,
 * scatters the floor items, raises the monitors and counts votes on monitors 0, 1 and 2 in turn
 * through chains of Invoke calls. The shared fields Votes, CurrentMonitor, Max and WinnerChar
 * carry the count from one call to the next. The highest final score picks the winner, who is
 * lifted, given new items and shown with emotions, and timed coroutines then lower everything and
 * restore the scene.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Zalmera
{
	public class Competition : MonoBehaviour
	{
		/// <summary>
		/// The bases are also addressed by index 0, 1 and 2 for left, middle and right. The
		/// children of Bases, BasesContainer, Monitors and CeilingLights, and the BaseLights,
		/// smokes, confetties, flash and aura lists, must follow that same order.
		/// </summary>
		public Container BaseLeft;
		public Container BaseMiddle;
		public Container BaseRight;
		
		/// <summary>
		/// Each monitor child needs a Text somewhere beneath it and at least two direct children,
		/// which ChangeWinnerMonitor swaps for the winner.
		/// </summary>
		public Transform Monitors;
		/// <summary>
		/// Highlight sprites, one per base. A highlight is shown while that base's timer is
		/// positive and hidden once TimerCheck sees it reach zero.
		/// </summary>
		public Transform Bases;
		/// <summary>
		/// Parents of the placed characters. HandleRemovedObject matches a removed item's direct
		/// parent against these children to find which highlight to hide.
		/// </summary>
		public Transform BasesContainer;
		public Transform CeilingLights;
		public GameObject Darkness;
		public InputManager MainCamera;
		public System.Collections.Generic.List<GameObject> ArrowsForDisable;
		public System.Collections.Generic.List<GameObject> BaseLights;
		/// <summary>
		/// Floors emptied by CleanCompetitionArea. They must not include FloorLeft or FloorRight,
		/// because items are moved onto those two.
		/// </summary>
		public System.Collections.Generic.List<Transform> CleaneCollider;
		public Transform FloorLeft;
		public Transform FloorRight;
		public GameObject FloorMiddle;
		public System.Collections.Generic.List<ParticleSystem> smokes;
		public System.Collections.Generic.List<ParticleSystem> confetties;
		public System.Collections.Generic.List<ParticleSystem> flash;
		public System.Collections.Generic.List<ParticleSystem> aura;
		/// <summary>
		/// The instantiated copy must carry a TextMesh and a MeshRenderer.
		/// </summary>
		public RectTransform timerPrefab;
		public Transform UI;
		/// <summary>
		/// Both limits are moved by SetCamera: pulled in by 10 units when the competition starts
		/// and pushed back out when it ends.
		/// </summary>
		public Transform leftCameraLimit;
		public Transform rightCameraLimit;
		public Transform navigator;
		public AudioClip winnerSound;
		public AudioClip applauseSound;
		public AudioClip countVotesSound;
		public EmotionManager emotionManager;

		private Container cont;
		/// <summary>
		/// Holds the camera's pickLayer while the competition runs; SetCamera writes it back when
		/// called with a positive direction.
		/// </summary>
		private LayerMask CameraDefaultLayer;

		private WinnerItems winnerItems;
		/// <summary>
		/// Captured once in Start and reused every time SetCamera returns the camera after a
		/// competition.
		/// </summary>
		private Vector3 mainCameraPos;
		private AudioController countVotesSoundController;

		/// <summary>
		/// Set by StartCompetition and cleared only in SwitchLights, about eleven seconds after the
		/// winner is found. Until then a second StartCompetition call returns at once.
		/// </summary>
		private bool alreadyStarted;

		/// <summary>
		/// Votes, CurrentMonitor, Max and WinnerChar are reset by ActivateMonitor and then advanced
		/// across separate Invoke callbacks, so they must survive between frames.
		/// </summary>
		private int Votes;
		private int CurrentMonitor;
		private int Max;
		private int WinnerChar;

		void Start()
		{
			// X comes from the navigator and Y and Z come from the camera's position at this
			// moment.
			mainCameraPos = new Vector3(navigator.position.x, MainCamera.transform.position.y, MainCamera.transform.position.z);
			
			winnerItems = GetComponent<WinnerItems>();

			cont = GetComponent< Container >();
			
			// Bases already occupied when the scene starts are handled here as if they had just
			// received their item, so highlights and the start check still run without a container
			// event.
			if(!BaseLeft.IsEmpty && null != BaseLeft.GetComponentInChildren<PickController>())
			{
				HandleReceivedObjectBaseLeft(BaseLeft.GetComponentInChildren<PickController>());
			}

			if(!BaseMiddle.IsEmpty && null != BaseMiddle.GetComponentInChildren<PickController>())
			{
				HandleReceivedObjectBaseMiddle(BaseMiddle.GetComponentInChildren<PickController>());
			}

			if(!BaseRight.IsEmpty && null != BaseRight.GetComponentInChildren<PickController>())
			{
				HandleReceivedObjectBaseRight(BaseRight.GetComponentInChildren<PickController>());
			}

			BaseLeft.OnReceivedObject += HandleReceivedObjectBaseLeft;
			BaseMiddle.OnReceivedObject += HandleReceivedObjectBaseMiddle;
			BaseRight.OnReceivedObject += HandleReceivedObjectBaseRight;

			BaseLeft.OnRemovedObject += HandleRemovedObject;
			BaseMiddle.OnRemovedObject += HandleRemovedObject;
			BaseRight.OnRemovedObject += HandleRemovedObject;

			// The controller exists only when a clip is assigned. ActivateMonitor and WinnerFound
			// test the same clip before touching the controller.
			if (null != countVotesSound)
			{
				countVotesSoundController = SoundManager.Instance.Init(SoundManager.SoundType.Effect, countVotesSound.name);
			}
		}
		
		private void HandleReceivedObjectBaseLeft(PickController pc)
		{
			// With no method name, CancelInvoke drops every pending Invoke on this component: a
			// scheduled StartCompetition, the vote counting callbacks and the delayed menu presses
			// alike.
			CancelInvoke();
			// The highlight is shown only if this item's timer is still positive.
			ColorBase(Bases.GetChild(0), pc.GetComponent<CompetitionTimer>());

			// The start check runs only once the other two bases are filled as well.
			if ((false == BaseMiddle.IsEmpty) && (false == BaseRight.IsEmpty))
			{
				StartIfReady();
			}
		}

		private void HandleReceivedObjectBaseMiddle(PickController pc)
		{
			CancelInvoke();
			ColorBase(Bases.GetChild(1), pc.GetComponent<CompetitionTimer>());

			if ((false == BaseLeft.IsEmpty) && (false == BaseRight.IsEmpty))
			{
				StartIfReady();
			}
		}

		private void HandleReceivedObjectBaseRight(PickController pc)
		{
			CancelInvoke();
			ColorBase(Bases.GetChild(2), pc.GetComponent<CompetitionTimer>());

			if ((false == BaseLeft.IsEmpty) && (false == BaseMiddle.IsEmpty))
			{
				StartIfReady();
			}
		}

		/// <summary>
		/// When every timer is at zero, the competition is scheduled. Otherwise one polling
		/// coroutine per base hides each highlight once its timer runs out. Each call starts three
		/// new pollers.
		/// </summary>
		private void StartIfReady()
		{
			if (true == EveryoneIsReady())
			{
				// Subscribed once however often all three are ready; HandleRemovedObject and
				// StartCompetition remove it.
				EventsManager.Instance.OnLoadScene -= HandleLoadSceene;
				EventsManager.Instance.OnLoadScene += HandleLoadSceene;

				// The one-second delay can be cancelled by HandleRemovedObject, HandleLoadSceene
				// or any receive handler before the competition begins.
				Invoke("StartCompetition", 1);
			}
			else
			{
				StartCoroutine(TimerCheck(BasesContainer.GetChild(0), Bases.GetChild(0), 1));
				StartCoroutine(TimerCheck(BasesContainer.GetChild(1), Bases.GetChild(1), 1));
				StartCoroutine(TimerCheck(BasesContainer.GetChild(2), Bases.GetChild(2), 1));
			}
		}

		/// <summary>
		/// Each base must hold a CompetitionTimer somewhere beneath it (inactive ones count); a
		/// base without one throws here. Example: timers of 0, -0.5 and 0 give true, while 0, 0 and
		/// 2 give false.
		/// </summary>
		private bool EveryoneIsReady()
		{
			if (0 >= BaseLeft.GetComponentInChildren<CompetitionTimer>(true).getTimer() &&
				0 >= BaseMiddle.GetComponentInChildren<CompetitionTimer>(true).getTimer() &&
				0 >= BaseRight.GetComponentInChildren<CompetitionTimer>(true).getTimer())
			{
				return true;
			}

			return false;
		}

		private bool AreSameCharacterType() 
		{

			if ((BaseMiddle.GetComponentInChildren<CharController>().CharType == BaseRight.GetComponentInChildren<CharController>().CharType) &&
				(BaseMiddle.GetComponentInChildren<CharController>().CharType == BaseLeft.GetComponentInChildren<CharController>().CharType))
			{

				return true;
			}

			return false;
		}

		/// <summary>
		/// Only ever shows the highlight. Hiding it is left to TimerCheck and HandleRemovedObject.
		/// </summary>
		private void ColorBase(Transform theBase, CompetitionTimer competitionTimer)
		{
			if (0 < competitionTimer.getTimer())
			{
				theBase.gameObject.SetActive(true);
			}
		}

		private void PrintTimers()
		{
			float timer;

			if (false == BaseLeft.IsEmpty)
			{
				timer = BaseLeft.GetComponentInChildren<CompetitionTimer>(true).getTimer();

				if (0 < timer)
				{
					StartCoroutine(PrintText(BaseLeft.GetComponentInChildren<PickController>(true), timer));
				}
			}

			if (false == BaseMiddle.IsEmpty)
			{
				timer = BaseMiddle.GetComponentInChildren<CompetitionTimer>(true).getTimer();

				if (0 < timer)
				{
					StartCoroutine(PrintText(BaseMiddle.GetComponentInChildren<PickController>(true), timer));
				}
			}

			if (false == BaseRight.IsEmpty)
			{
				timer = BaseRight.GetComponentInChildren<CompetitionTimer>(true).getTimer();

				if (0 < timer)
				{
					StartCoroutine(PrintText(BaseRight.GetComponentInChildren<PickController>(true), timer));
				}
			}
		}

		private IEnumerator PrintText(PickController displayPosition, float timer)
		{
			RectTransform timerText = Instantiate(timerPrefab, displayPosition.transform.position + new Vector3(0, 4, 0), Quaternion.Euler(0, 0, 0)) as RectTransform;
			TextMesh timerTextMesh = timerText.GetComponent<TextMesh>();

			timerTextMesh.text = Mathf.Round(timer).ToString();
			timerText.SetParent(UI);

			timerText.GetComponent<MeshRenderer>().sortingLayerName = S_Layers.S_DRAG.ToString();
			timerText.GetComponent<MeshRenderer>().sortingOrder = 1001;

			float EndTime = Time.time + 1.0f;
			Vector3 StartPosition = timerText.position;
			Vector3 EndPosition = timerText.position + new Vector3(0, 2, 0);

			while (Time.time < EndTime + 1)
			{
				timerText.position = Vector3.Slerp (StartPosition, EndPosition, 1.0f - (EndTime - Time.time));
				timerTextMesh.color = Vector4.Lerp(new Vector4(1, 0, 0, 1), new Vector4(1, 0, 0, 0), 1.0f - (EndTime - Time.time));
				yield return null;
			}

			Destroy(timerText.gameObject);
		}

		private void HandleRemovedObject(PickController pc)
		{
			// The item must be a direct child of a base container. A deeper child matches no
			// branch, so no highlight is hidden, though the pending start is still cancelled
			// below.
			if (pc.transform.parent == BasesContainer.GetChild(0))
			{
				Bases.GetChild(0).gameObject.SetActive(false);
			}
			else if (pc.transform.parent == BasesContainer.GetChild(1))
			{
				Bases.GetChild(1).gameObject.SetActive(false);
			}
			else if (pc.transform.parent == BasesContainer.GetChild(2))
			{
				Bases.GetChild(2).gameObject.SetActive(false);
			}

			// Unsubscribing stops a later scene load from restarting the check after a base has
			// been emptied.
			EventsManager.Instance.OnLoadScene -= HandleLoadSceene;
			CancelInvoke("StartCompetition");
		}

		private void HandleLoadSceene(Scene.Type currentSceene)
		{
			// Cancelling first means a recheck below never leaves two pending starts. Loads of any
			// other scene type simply cancel the start.
			CancelInvoke("StartCompetition");

			if ((Scene.Type.Stage == currentSceene) &&
				(false == BaseLeft.IsEmpty) &&
				(false == BaseRight.IsEmpty) &&
				(false == BaseMiddle.IsEmpty))
			{
				StartIfReady();
			}
		}

		private void StartCompetition()
		{
			// Protects against a second run from an overlapping Invoke while one competition is
			// still in progress.
			if (alreadyStarted)
			{
				return;
			}

			alreadyStarted = true;
			InputManager.Instance.SimulateMUp();
			
			DisableScene();
			// Dropped here so that scene loads triggered during the competition, including the one
			// from SetCamera, do not schedule another start.
			EventsManager.Instance.OnLoadScene -= HandleLoadSceene;
			
			CleanCompetitionArea();
			foreach (Transform child in Monitors)
			{
				// Monitors show "???" until their vote counting reaches them.
				child.GetComponentInChildren<Text>().text = "???";
			}

			// MoveMonitors waits two seconds, raises the monitors, and then starts counting at
			// monitor 0.
			StartCoroutine(MoveMonitors(1));
		}

		/// <summary>
		/// Moves every child off the listed floors onto FloorLeft or FloorRight with a one-second
		/// glide. Each item is lifted by a height offset, either per character type or from its
		/// collider.
		/// </summary>
		private void CleanCompetitionArea()
		{
			foreach (Transform floor in CleaneCollider)
			{
				// Reparenting the first child removes it from this floor, which is what lets the
				// loop end. A target floor that was also in the list would never empty.
				while (floor.childCount > 0)
				{
					Transform characterChild = floor.GetChild(0);
					// Stays 0 for items with neither a CharController nor a PolygonCollider2D, and
					// for any character type not listed in the switch.
					float heightOffset = 0;
					
					if (null != characterChild.GetComponentInChildren<CharController>(true))
					{
						switch (characterChild.GetComponentInChildren<CharController>(true).CharType)
						{
							case CharController.CharacterType.DAD:
								heightOffset = 2.4f;
								break;

							case CharController.CharacterType.MOM:
								heightOffset = 2.1f;
								break;

							case CharController.CharacterType.TEENBOY:
							case CharController.CharacterType.TEENGIRL:
								heightOffset = 1.35f;
								break;

							case CharController.CharacterType.BOY:
							case CharController.CharacterType.GIRL:
								heightOffset = 2.1f;
								break;
						}
					}
					else if (null != characterChild.GetComponentInChildren<PolygonCollider2D>())
					{
						// The offset is negated. Example: a collider offset.y of -0.8 lifts the
						// item by 0.8.
						heightOffset = characterChild.GetComponentInChildren<PolygonCollider2D>().offset.y * -1;
					}

					// The integer overload excludes the upper bound, so this returns 0 or 1 and
					// each floor is chosen half the time.
					if (Random.Range(0, 2) == 0)
					{
						characterChild.SetParent(FloorLeft);
						// SetParent keeps the world position, so LerpObject starts from the item's
						// converted local position on the new floor. The left floor takes x from
						// -2.0 to 2.71; the right floor takes x from -4.3 to -0.16.
						StartCoroutine(LerpObject(characterChild, new Vector3(Random.Range(-2.0f, 2.71f), Random.Range(-0.5f, 1.0f) + heightOffset, 0)));
						characterChild.localPosition = new Vector3(Random.Range(-2.0f, 2.71f), Random.Range(-0.5f, 1.0f) + heightOffset, 0);
					}
					else
					{
						characterChild.SetParent(FloorRight);
						StartCoroutine(LerpObject(characterChild, new Vector3(Random.Range(-4.3f, -0.16f), Random.Range(-0.5f, 1.0f) + heightOffset, 0)));
					}
				}
			}
		}

		/// <summary>
		/// Moves an item in local space over one second. The blend factor 1 - (EndTime - Time.time)
		/// rises from 0 to 1. The item is then snapped exactly onto the target, and its sorting
		/// orders are refreshed a tenth of a second later.
		/// </summary>
		private IEnumerator LerpObject(Transform TargetObject, Vector3 endPosition)
		{
			Vector3 startPosition = TargetObject.localPosition;

			float EndTime = Time.time + 1.0f;
			
			while (Time.time < EndTime)
			{
				TargetObject.localPosition = Vector3.Lerp (startPosition, endPosition, 1.0f - (EndTime - Time.time));
				yield return null;
			}
			
			TargetObject.localPosition = endPosition;
			yield return new WaitForSeconds (0.1f);

			if (null != TargetObject.GetComponent< PickController >())
			{
				TargetObject.GetComponent< PickController >().SetSpritesSortingOrders();
			}

			yield return null;
		}

		/// <summary>
		/// Direction +1 shows the monitors and raises them 3 units; -1 lowers them 3 units and then
		/// hides them. Either way the move starts after two seconds and lasts one second. Example:
		/// a start at y = 3 with Direction -1 ends at y = 0.
		/// </summary>
		private IEnumerator MoveMonitors(int Direction)
		{
			yield return new WaitForSeconds(2);
			
			if (Direction > 0)
			{
				Monitors.gameObject.SetActive(true);
			}

			float EndTime = Time.time + 1.0f;
			Vector3 StartPos = Monitors.position;
			Vector3 EndPos = StartPos + new Vector3(0, 3 * Direction, 0);
			
			while (Time.time < EndTime)
			{
				Monitors.position = Vector3.Slerp (StartPos, EndPos, 1.0f - (EndTime - Time.time));
				yield return null;
			}
			
			if (Direction < 0)
			{
				Monitors.gameObject.SetActive(false);
			}
			
			// Snaps to the exact end point because the last frame of the loop may stop just short
			// of it.
			Monitors.position = EndPos;

			if (Direction == 1)
			{
				ActivateMonitor();
			}
		}
		
		/// <summary>
		/// Starts a fresh count: monitor 0, display starting value 100, best score 0.
		/// </summary>
		private void ActivateMonitor()
		{
			CurrentMonitor = 0;
			Votes = 100;
			// The comparison in FinalScore is strict, so a tie keeps the earlier monitor. If every
			// final score were 0, WinnerChar would keep its previous value.
			Max = 0;
			
			if (null != countVotesSound)
			{
				countVotesSoundController.Play();
			}
			
			CountVotes();
		}
		
		/// <summary>
		/// Queues roughly four thousand VoteCounting calls spread over two seconds. Many of them
		/// fall due in the same frame, so the shown number jumps quickly. FinalScore is queued at
		/// the two-second mark.
		/// </summary>
		private void CountVotes()
		{
			for (float time = 0.0005f; time < 2; time += 0.0005f)
			{
				Invoke("VoteCounting", time);
			}
			
			Invoke("FinalScore", 2.0f);
		}
		
		private void VoteCounting()
		{
			Votes++;
			
			// Wraps back to 100 so that the display always shows three digits. Example: 999 plus
			// one gives 100.
			if (Votes > 999)
			{
				Votes =  100;
			}
			
			Monitors.GetChild(CurrentMonitor).GetComponentInChildren<Text>().text = Votes.ToString();
		}
		
		private void FinalScore()
		{
			// The integer overload gives 0 to 999, independent of the number that was counted up.
			Votes = Random.Range(0, 1000);
			
			Monitors.GetChild(CurrentMonitor).GetComponentInChildren<Text>().text = Votes.ToString();
			
			if (Votes > Max)
			{
				Max = Votes;
				WinnerChar = CurrentMonitor;
			}
			
			// Moves on to monitors 1 and 2, about two seconds each, before declaring the winner.
			if (CurrentMonitor < 2)
			{
				CurrentMonitor++;
				CountVotes();
			}
			else
			{
				WinnerFound(WinnerChar);
			}
		}
		
		/// <summary>
		/// Everything after the winner is found runs as parallel coroutines. Emotions, base lift,
		/// monitor swap and items start at one second, applause at two, and the wind-down at six.
		/// The parameter carries the same value as the WinnerChar field.
		/// </summary>
		private void WinnerFound (int WinnerChar)
		{
			if (null != countVotesSound)
			{
				countVotesSoundController.Stop();
			}
			
			if (null != winnerSound)
			{
				SoundManager.Instance.Play(SoundManager.SoundType.Effect, winnerSound.name);
			}

			StartCoroutine(SetEmotions(WinnerChar));
			StartCoroutine(MoveWinnerBase(WinnerChar, 1));
			Darkness.SetActive(true);
			StartCoroutine(Applause());
			StartCoroutine(ChangeWinnerMonitor(WinnerChar, true));
			StartCoroutine(GiveItems(WinnerChar));
			StartCoroutine(EndCompetition(WinnerChar));
		}

		private IEnumerator SetEmotions(int WinnerChar)
		{
			yield return new WaitForSeconds(1);

			switch (WinnerChar)
			{
				case (0):
				{
					SetEmotion(BaseLeft.GetComponentInChildren<CharController>(), BaseMiddle.GetComponentInChildren<CharController>(), BaseRight.GetComponentInChildren<CharController>());
					break;
				}
				case (1):
				{
					SetEmotion(BaseMiddle.GetComponentInChildren<CharController>(), BaseLeft.GetComponentInChildren<CharController>(), BaseRight.GetComponentInChildren<CharController>());
					break;
				}
				case (2):
				{
					SetEmotion(BaseRight.GetComponentInChildren<CharController>(), BaseLeft.GetComponentInChildren<CharController>(), BaseMiddle.GetComponentInChildren<CharController>());
					break;
				}
			}
		}

		/// <summary>
		/// The winner gets face index 1 at once. Each loser gets a random index from 0, 2, 3, 4 or
		/// 5, never 1, after half a second and one second respectively.
		/// </summary>
		private void SetEmotion(CharController winer, CharController loser1, CharController loser2)
		{
			StartCoroutine(ChangeFace(winer, 1, 0));

			switch (Random.Range(0, 5))
			{
				case 0:
				{
					StartCoroutine(ChangeFace(loser1, 0, 0.5f));
					break;
				}
				case 1:
				{
					StartCoroutine(ChangeFace(loser1, 2, 0.5f));
					break;
				}
				case 2:
				{
					StartCoroutine(ChangeFace(loser1, 3, 0.5f));
					break;
				}
				case 3:
				{
					StartCoroutine(ChangeFace(loser1, 4, 0.5f));
					break;
				}
				case 4:
				{
					StartCoroutine(ChangeFace(loser1, 5, 0.5f));
					break;
				}
			}

			switch (Random.Range(0, 5))
			{
				case 0:
				{
					StartCoroutine(ChangeFace(loser2, 0, 1));
					break;
				}
				case 1:
				{
					StartCoroutine(ChangeFace(loser2, 2, 1));
					break;
				}
				case 2:
				{
					StartCoroutine(ChangeFace(loser2, 3, 1));
					break;
				}
				case 3:
				{
					StartCoroutine(ChangeFace(loser2, 4, 1));
					break;
				}
				case 4:
				{
					StartCoroutine(ChangeFace(loser2, 5, 1));
					break;
				}
			}
		}

		/// <summary>
		/// The pos index selects the face, the mouth and the voice. The faces, mouths, maleSound
		/// and femaleSound arrays therefore need entries up to the largest index used, which is 5.
		/// Character types not listed below play no voice.
		/// </summary>
		IEnumerator ChangeFace(CharController selectedCharacter, int pos, float delay)
		{
			yield return new WaitForSeconds(delay);

			Emotion emotion = selectedCharacter.GetComponent<Emotion>();
			selectedCharacter.GetComponent<Emotion>().characterFace.sprite = emotion.faces[pos];
			selectedCharacter.GetComponent<Emotion>().characterMouth.sprite = emotion.mouths[pos];
			if (CharController.CharacterType.DAD == selectedCharacter.CharType)
			{
				// dad voice
				SoundManager.Instance.Play(SoundManager.SoundType.Effect, emotionManager.maleSound[pos].Adult.name);
			}
			else if (CharController.CharacterType.TEENBOY == selectedCharacter.CharType)
			{
				// teen boy voice
				SoundManager.Instance.Play(SoundManager.SoundType.Effect, emotionManager.maleSound[pos].Teen.name);
			}
			else if (CharController.CharacterType.BOY == selectedCharacter.CharType)
			{
				// kid boy voice
				SoundManager.Instance.Play(SoundManager.SoundType.Effect, emotionManager.maleSound[pos].Kid.name);
			}
			else if (CharController.CharacterType.MOM == selectedCharacter.CharType)
			{
				// mom voice
				SoundManager.Instance.Play(SoundManager.SoundType.Effect, emotionManager.femaleSound[pos].Adult.name);
			}
			else if (CharController.CharacterType.TEENGIRL == selectedCharacter.CharType)
			{
				// teen girl voice
				SoundManager.Instance.Play(SoundManager.SoundType.Effect, emotionManager.femaleSound[pos].Teen.name);
			}
			else if (CharController.CharacterType.GIRL == selectedCharacter.CharType)
			{
				// kid girl voice
				SoundManager.Instance.Play(SoundManager.SoundType.Effect, emotionManager.femaleSound[pos].Kid.name);
			}

			// Index 1 is treated as the laughing face: it uses laughing eyes and switches blinking
			// off. Every other index restores normal eyes and blinking.
			if (pos == 1)
			{
				selectedCharacter.GetComponent<Emotion>().CharacterEyes.sprite = emotion.LaughingEyes;
				selectedCharacter.GetComponent<Emotion>().CharacterEyeMakeup.sprite = emotion.LaughingMakeup;
				selectedCharacter.GetComponentInChildren<EyeBlinking>().Disable();
			}
			else
			{
				selectedCharacter.GetComponent<Emotion>().CharacterEyes.sprite = emotion.NormalEyes;
				selectedCharacter.GetComponent<Emotion>().CharacterEyeMakeup.sprite = emotion.NormalMakeup;
				selectedCharacter.GetComponentInChildren<EyeBlinking>().Enable();
			}
		}

		/// <summary>
		/// Direction +1 switches on the lights, effects and gold tint and raises the highlight and
		/// container 3 units over two seconds. Direction -1 stops smoke and confetti first, lowers
		/// them, and stops flash and aura only after the move.
		/// </summary>
		private IEnumerator MoveWinnerBase (int WinnerChar, int Direction)
		{
			yield return new WaitForSeconds(1);
			
			if (Direction > 0)
			{
				BaseLights[WinnerChar].SetActive(true);
				CeilingLights.GetChild(WinnerChar).gameObject.SetActive(true);
				// SetSortingOrders reads the WinnerChar field rather than this parameter; the two
				// match because WinnerFound passes the field.
				SetSortingOrders(OverriderSortOrder.sortNameType.S_LIGHT, 4);
				
				smokes[WinnerChar].Play();
				confetties[WinnerChar].Play();
			}
			else
			{
				smokes[WinnerChar].Stop();
				confetties[WinnerChar].Stop();
			}

			float EndTime = Time.time + 2.0f;

			Vector3 StartPosSprite = Bases.GetChild(WinnerChar).position;
			Vector3 EndPosSprite = StartPosSprite + new Vector3(0, 3 * Direction, 0);

			Vector3 StartPosCont = BasesContainer.GetChild(WinnerChar).position;
			Vector3 EndPosCont = StartPosCont + new Vector3(0, 3 * Direction, 0);

			if (Direction > 0)
			{
				Bases.GetChild(WinnerChar).gameObject.SetActive(true);
				Bases.GetChild(WinnerChar).GetComponent<SpriteRenderer>().color = new Vector4(1, 0.83f, 0.44f, 1);

				flash[WinnerChar].Play();
				aura[WinnerChar].Play();
			}
			
			while (Time.time < EndTime)
			{
				Bases.GetChild(WinnerChar).position = Vector3.Slerp (StartPosSprite, EndPosSprite, 1.0f - (EndTime - Time.time));
				BasesContainer.GetChild(WinnerChar).position = Vector3.Slerp (StartPosCont, EndPosCont, 1.0f - (EndTime - Time.time));

				yield return null;
			}

			if (Direction < 0)
			{
				flash[WinnerChar].Stop();
				aura[WinnerChar].Stop();
			}

			Bases.GetChild(WinnerChar).position = EndPosSprite;
			BasesContainer.GetChild(WinnerChar).position = EndPosCont;
		}

		private IEnumerator Applause()
		{
			yield return new WaitForSeconds(2);

			if (null != applauseSound)
			{
				SoundManager.Instance.Play(SoundManager.SoundType.Effect, applauseSound.name);
			}
		}

		private IEnumerator ChangeWinnerMonitor(int WinnerChar, bool Set)
		{
			yield return new WaitForSeconds(1);
			// Set true hides child 0 and shows child 1 of the winner's monitor; false reverses the
			// swap.
			Monitors.GetChild(WinnerChar).GetChild(0).gameObject.SetActive(!Set);
			Monitors.GetChild(WinnerChar).GetChild(1).gameObject.SetActive(Set);
		}
		
		private IEnumerator GiveItems(int WinnerChar)
		{
			yield return new WaitForSeconds(1);

			switch (WinnerChar)
			{
				case (0):
				{
					GiveItemsToWinner(BaseLeft.GetComponentInChildren<CharController>(true));
					break;
				}
				case (1):
				{
					GiveItemsToWinner(BaseMiddle.GetComponentInChildren<CharController>(true));
					break;
				}
				case (2):
				{
					GiveItemsToWinner(BaseRight.GetComponentInChildren<CharController>(true));
					break;
				}
			}
		}
		
		/// <summary>
		/// Empties the winner's instrument, towel, hat, band, hand and shoulder slots, then fills
		/// the hat, hands and shoulder with a crown, cup, flower and banner. The character must
		/// expose all six slot containers.
		/// </summary>
		private void GiveItemsToWinner(CharController character)
		{
			Container instrumentContainer = character.Instrument.container;
			PickController instrument = instrumentContainer.GetComponentInChildren< PickController >();
			
			if (null != instrument)
			{
				instrumentContainer.Discard(instrument);
			}
			
			Container hatContainer = character.Hat.container;
			Container bandContainer = character.Band.container;
			Container rightHandContainer = character.RightHand.container;
			Container leftHandContainer = character.LeftHand.container;
			Container shoulderContainer = character.Shoulder.container;
			Container towelContainer;

			PickController hat = hatContainer.GetComponentInChildren< PickController >();
			PickController band = bandContainer.GetComponentInChildren< PickController >();
			PickController rightHand = rightHandContainer.GetComponentInChildren< PickController >();
			PickController leftHand = leftHandContainer.GetComponentInChildren< PickController >();
			PickController shoulder = shoulderContainer.GetComponentInChildren< PickController >();
			PickController towel = null;

			if (null != character.GetComponentInChildren< Towel >() && null != character.GetComponentInChildren< Towel >().GetComponent<PickController>())
			{
				towel = character.GetComponentInChildren<Towel>().GetComponent<PickController>();
			}

			if (null != towel)
			{
				towelContainer = towel.GetComponentInParent< Container >();
				towelContainer.Discard(towel);
			}

			if (null != hat)
			{
				hatContainer.Discard(hat);
				hatContainer.Discard(hatContainer.GetComponentInChildren< PickController >());
			}

			if (null != band)
			{
				bandContainer.Discard(band);
				bandContainer.Discard(bandContainer.GetComponentInChildren< PickController >());
			}

			if (null != rightHand)
			{
				// Held items are raised one unit before they are discarded.
				rightHand.transform.localPosition += new Vector3(0, 1, 0);
				rightHandContainer.Discard(rightHand);
			}
			
			if (null != leftHand)
			{
				leftHand.transform.localPosition += new Vector3(0, 1, 0);
				leftHandContainer.Discard(leftHand);
			}

			if (null != shoulder)
			{
				shoulderContainer.Discard(shoulder);
			}
			
			if (null != character.GetComponentInChildren< Towel >())
			{
				character.GetComponentInChildren<Towel>().transform.parent.GetComponent< Container >().Discard(character.GetComponentInChildren<Towel>().GetComponent<PickController>());
			}

			PickController crown = winnerItems.Crown();
			PickController cup = winnerItems.Cup();
			PickController flower = winnerItems.MakeFlower();
			PickController banner = winnerItems.Banner(character.CharType);

			// An active ScaleAcceptedObject on the cup is applied for the right-hand container
			// before the cup is received there.
			if (null != cup.GetComponent< ScaleAcceptedObject>() && cup.GetComponent< ScaleAcceptedObject>().enabled)
			{
				cup.GetComponent< ScaleAcceptedObject>().HandleAcceptedObject(rightHandContainer);
			}

			// Receiving comes last, so each slot has already been emptied above.
			hatContainer.Receive(crown);
			rightHandContainer.Receive(cup);
			leftHandContainer.Receive(flower);
			shoulderContainer.Receive(banner);
		}
		
		/// <summary>
		/// Six seconds after the winner: the monitors go down from eight to nine seconds and the
		/// base from seven to nine. The lights reset at eleven seconds, and polling of the
		/// highlights resumes at twelve.
		/// </summary>
		private IEnumerator EndCompetition (int WinnerChar)
		{
			yield return new WaitForSeconds(6);
			StartCoroutine(MoveMonitors(-1));
			StartCoroutine(MoveWinnerBase(WinnerChar, -1));
			StartCoroutine(SwitchLights());
			
			StartCoroutine(TimerCheck(BasesContainer.GetChild(0), Bases.GetChild(0), 6));
			StartCoroutine(TimerCheck(BasesContainer.GetChild(1), Bases.GetChild(1), 6));
			StartCoroutine(TimerCheck(BasesContainer.GetChild(2), Bases.GetChild(2), 6));
		}

		private IEnumerator SwitchLights()
		{
			yield return new WaitForSeconds(5);
			// Clearing the flag here means no new competition can start until the scene has been
			// restored.
			alreadyStarted = false;
			Darkness.SetActive(false);
			BaseLights[WinnerChar].SetActive(false);
			CeilingLights.GetChild(WinnerChar).gameObject.SetActive(false);
			
			// Puts the winner's container back on the S_PICK layer at order 897, undoing the
			// S_LIGHT order 4 set while it was lifted.
			SetSortingOrders(OverriderSortOrder.sortNameType.S_PICK, 897);
			
			StartCoroutine(ChangeWinnerMonitor(WinnerChar, false));
			
			EnableScene();
		}
		
		/// <summary>
		/// Hides the arrows and menu buttons, closes any open menu a second later, and takes
		/// picking away from the camera. It then narrows the camera limits and returns to the Stage
		/// scene.
		/// </summary>
		private void DisableScene()
		{
			foreach (GameObject child in ArrowsForDisable)
			{
				child.SetActive(false);
			}

			if (false == UI.GetComponentInChildren< MenuLayout >().isHidden)
			{
				// Delayed by one second, and PressCharactersButton checks isHidden again before
				// pressing.
				Invoke("PressCharactersButton", 1);
			}

			if (false == UI.GetComponentInChildren< AddToLayoutExample >().GetComponent< MenuLayout >().isHidden)
			{
				Invoke("PressGamesButton", 1);
			}

			foreach (MenuButton child in UI.GetComponentsInChildren< MenuButton >(true))
			{
				if (child.buttonType == MenuButton.ButtonType.Characters)
				{
					// Only the parent of the first matching button is hidden. EnableScene shows
					// the same parent again using the same search.
					child.transform.parent.gameObject.SetActive(false);
					break;
				}
			}

			foreach (MenuButton child in UI.GetComponentsInChildren< MenuButton >(true))
			{
				if (child.buttonType == MenuButton.ButtonType.GoHome)
				{
					child.transform.parent.gameObject.SetActive(false);
					break;
				}
			}

			UI.GetComponentInChildren< HeartBar >(true).GetComponent< Button >().enabled = false;

			// Saved before it is overwritten, so SetCamera can restore it later.
			CameraDefaultLayer = MainCamera.pickLayer;
			MainCamera.pickLayer = LayerMask.NameToLayer("Collision");
			
			FloorMiddle.SetActive(false);
			
			StartCoroutine(SetCamera(-10));
		}
		
		private void PressCharactersButton()
		{
			if (false == UI.GetComponentInChildren< MenuLayout >().isHidden)
			{
				UI.GetComponent< MenuCanvas >().PressedCharacters();
			}
		}
		
		private void PressGamesButton()
		{
			if (false == UI.GetComponentInChildren< AddToLayoutExample >().GetComponent< MenuLayout >().isHidden)
			{
				UI.GetComponent< MenuCanvas >().PressedGames();
			}
		}
		
		/// <summary>
		/// Undoes DisableScene, restarts each base's timer and resets every highlight to white and
		/// visible. The TimerCheck pollers started by EndCompetition later hide any highlight whose
		/// timer is at zero.
		/// </summary>
		private void EnableScene()
		{
			FloorMiddle.SetActive(true);
			StartCoroutine(SetCamera(10));
			
			foreach (GameObject child in ArrowsForDisable)
			{
				child.SetActive(true);
			}
			
			foreach (MenuButton child in UI.GetComponentsInChildren< MenuButton >(true))
			{
				if (child.buttonType == MenuButton.ButtonType.Characters)
				{
					child.transform.parent.gameObject.SetActive(true);
					break;
				}
			}
			
			foreach (MenuButton child in UI.GetComponentsInChildren< MenuButton >(true))
			{
				if (child.buttonType == MenuButton.ButtonType.GoHome)
				{
					child.transform.parent.gameObject.SetActive(true);
					break;
				}
			}

			UI.GetComponentInChildren< HeartBar >(true).GetComponent< Button >().enabled = true;
			UI.gameObject.SetActive(true);

			// Called without including inactive objects, so each base needs an active
			// CompetitionTimer beneath it here.
			BaseLeft.GetComponentInChildren<CompetitionTimer>().startTimer();
			BaseMiddle.GetComponentInChildren<CompetitionTimer>().startTimer();
			BaseRight.GetComponentInChildren<CompetitionTimer>().startTimer();

			for (int i = 0; i < Bases.childCount; i++)
			{
				Bases.GetChild(i).GetComponent<SpriteRenderer>().color = Vector4.one;
				Bases.GetChild(i).gameObject.SetActive(true);
			}
		}

		/// <summary>
		/// Polls once per interval. The highlight is hidden only when the container holds a
		/// CompetitionTimer at or below zero. An empty container keeps the poller rescheduling
		/// itself every second.
		/// </summary>
		private IEnumerator TimerCheck(Transform theBaseContainer, Transform theBase, float delay)
		{
			yield return new WaitForSeconds(delay);

			if ((null != theBaseContainer.GetComponentInChildren<CompetitionTimer>()) &&
				(0 >= theBaseContainer.GetComponentInChildren<CompetitionTimer>().getTimer()))
			{
				theBase.gameObject.SetActive(false);
			}
			else
			{
				StartCoroutine(TimerCheck(theBaseContainer, theBase, 1));
			}
		}

		/// <summary>
		/// Applies the layer and order to every SpriteRenderer, ParticleSystemRenderer and
		/// OverriderSortOrder under the winner's container.
		/// </summary>
		private void SetSortingOrders(OverriderSortOrder.sortNameType layerName, int order)
		{
			foreach (SpriteRenderer spriteRenderer in BasesContainer.GetChild(WinnerChar).GetComponentsInChildren<SpriteRenderer>())
			{
				spriteRenderer.sortingLayerName = layerName.ToString();
				spriteRenderer.sortingOrder = order;
			}
			foreach (ParticleSystemRenderer psRenderer in BasesContainer.GetChild(WinnerChar).GetComponentsInChildren<ParticleSystemRenderer>())
			{
				psRenderer.sortingLayerName = layerName.ToString();
				psRenderer.sortingOrder = order;
			}
			foreach (OverriderSortOrder sortOrder in BasesContainer.GetChild(WinnerChar).GetComponentsInChildren<OverriderSortOrder>())
			{
				sortOrder.sortingLayerName = layerName;
				sortOrder.sortingOrder = order;
			}
		}

		private IEnumerator EnableDiscardedItem(GameObject obj)
		{
			yield return new WaitForSeconds(10);
			obj.SetActive(true);
		}

		/// <summary>
		/// A negative direction moves the left limit right and the right limit left. Example: -10
		/// shifts them by +10 and -10, and +10 moves them back. After two seconds the Stage scene
		/// is loaded and the camera is reset. pickLayer is restored only when direction is
		/// positive.
		/// </summary>
		private IEnumerator SetCamera(int direction)
		{
			leftCameraLimit.localPosition -= new Vector3(direction, 0, 0);
			rightCameraLimit.localPosition += new Vector3(direction, 0, 0);

			yield return new WaitForSeconds(2);
			ScreenManager.Instance.GoToScene(Scene.Type.Stage, 0.5f);
			MainCamera.transform.position = mainCameraPos;
			
			if (direction > 0)
			{
				MainCamera.pickLayer = CameraDefaultLayer;
			}
		}
	}
}
