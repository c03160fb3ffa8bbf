/*
 * Plays sound effects by name from the AudioSources on this object's children, and keeps chosen
 * sources looping between two time points. Awake registers the instance. Start scans the children
 * into SFXList in child order, so a list index also picks the child that the random helpers read
 * clip sets and pitch ranges from. Each play call looks up an entry by name and branches on
 * isRandom. PlayLoopSFX records LoopedObjects that Update rewinds every frame until StopLoopSFX
 * removes them.
 */
using System.Collections.Generic;
using UnityEngine;

public class SoundManager : MonoBehaviour {

	// staticでクラスからのみ参照可能
	static SoundManager m_instance = null;

	/// <summary>
	/// Active loops, each tied to a game object; StopLoopSFX and IsLooping match on that object.
	/// </summary>
	List <LoopedObject> loopedAudio = new List <LoopedObject> ();

	public static SoundManager Get () {
		return m_instance;
	}

	void OnDestroy () {
		// Clears the reference only when it still points here, so destroying an older manager does
		// not wipe a newer one registered in its own Awake.
		if (m_instance == this) {
			m_instance = null;
		}
	}

	// Use this for initialization
	void Awake () {
		// No duplicate check: whichever manager runs Awake last becomes the one Get returns.
		m_instance = this;
	}

	// シーンの初期化
	void Start () {
		transform.position = Vector3.zero;
		SFXList = new List <SFXObject> ();
		// Entry i is built from child i, and the random helpers rely on this by calling
		// GetChild(index). Children added after Start are never listed.
		for (int i = 0; i < transform.childCount; i++) {
			Transform child = gameObject.transform.GetChild (i);
			// isRandom is true exactly when the child carries a SoundManagerSFXList component.
			SFXList.Add (new SFXObject (child.name, child.GetComponent <AudioSource> (), child.GetComponent <SoundManagerSFXList> () == null ? false : true));
		}
	}

	[SerializeField]
	List <SFXObject> SFXList;

	// SEを鳴らす
	public void PlaySFX (string name) {
		// FindIndex gives the first entry with this name, so of two same-named children only the
		// first plays; a missing name gives -1.
		var index = SFXList.FindIndex (sFXObject => sFXObject.name == name);
		if (index < 0) {
			Debug.LogWarning ("Index out of range. " + name + " not found. It's correct name of this sound?");
			return;
		}
		if (SFXList [index].isRandom) {
			PlayRandom (index);
		} else {
			SFXList [index].audioSource.Play ();
		}
	}

	// SEを鳴らす ワールド座標指定
	public void PlaySFX (string name, Vector3 playPosition) {
		var index = SFXList.FindIndex (sFXObject => sFXObject.name == name);
		if (index < 0) {
			Debug.LogWarning ("Index out of range. " + name + " not found. It's correct name of this sound?");
			return;
		}
		if (SFXList [index].isRandom) {
			PlayRandom (index, playPosition);
		} else {
			// PlayClipAtPoint plays the clip on a separate temporary source at the given point,
			// not on the child's own AudioSource.
			AudioSource.PlayClipAtPoint (SFXList [index].audioSource.clip, playPosition);
		}
	}

	public void PlaySFXOneShot (string name) {
		var index = SFXList.FindIndex (sFXObject => sFXObject.name == name);
		if (index < 0) {
			Debug.LogWarning ("Index out of range. " + name + " not found. It's correct name of this sound?");
			return;
		}
		if (SFXList [index].isRandom) {
			PlayOneShotRandom (index);
		} else {
			SFXList [index].audioSource.PlayOneShot (SFXList [index].audioSource.clip);
		}
	}

	public void PlaySFXOneShot (string name, float volumeScale) {
		var index = SFXList.FindIndex (sFXObject => sFXObject.name == name);
		if (index < 0) {
			Debug.LogWarning ("Index out of range. " + name + " not found. It's correct name of this sound?");
			return;
		}
		if (SFXList [index].isRandom) {
			PlayOneShotRandom (index);
		} else {
			SFXList [index].audioSource.PlayOneShot (SFXList [index].audioSource.clip, volumeScale);
		}
	}

	public void PlaySFXOneShot (string name, Vector3 playPosition, float volumeScale) {
		PlaySFXOneShot (name, volumeScale);
	}

	void PlayOneShotRandom (int index) {
		SoundManagerSFXList sfxListData = gameObject.transform.GetChild (index).GetComponent <SoundManagerSFXList> ();
		var pitch = sfxListData.PitchRange;
		int clipLength = sfxListData.sfxlist.Length;
		// The float Random.Range can return either bound, so with a PitchRange of (0.9, 1.1) the
		// pitch lands anywhere from 0.9 to 1.1. The pitch stays on the source for later plays.
		SFXList [index].audioSource.pitch = Random.Range (pitch.x, pitch.y);
		// The int Random.Range excludes its upper bound, so with 3 clips the index is 0, 1 or 2.
		SFXList [index].audioSource.PlayOneShot (sfxListData.sfxlist [Random.Range (0, clipLength)]);
	}

	void PlayRandom (int index) {
		SoundManagerSFXList sfxListData = gameObject.transform.GetChild (index).GetComponent <SoundManagerSFXList> ();
		var pitch = sfxListData.PitchRange;
		int clipLength = sfxListData.sfxlist.Length;
		// Replaces the child's clip, so the chosen clip stays assigned until the next random pick.
		SFXList [index].audioSource.clip = sfxListData.sfxlist [Random.Range (0, clipLength)];
		SFXList [index].audioSource.pitch = Random.Range (pitch.x, pitch.y);
		SFXList [index].audioSource.Play ();

	}

	void PlayRandom (int index, Vector3 playPosition) {
		SoundManagerSFXList sfxListData = gameObject.transform.GetChild (index).GetComponent <SoundManagerSFXList> ();
		var pitch = sfxListData.PitchRange;
		int clipLength = sfxListData.sfxlist.Length;
		SFXList [index].audioSource.clip = sfxListData.sfxlist [Random.Range (0, clipLength)];
		SFXList [index].audioSource.pitch = Random.Range (pitch.x, pitch.y);
		// Moves the child object itself, so it stays at this position after playback.
		SFXList [index].audioSource.gameObject.transform.position = playPosition;
		SFXList [index].audioSource.Play ();
	}

	public bool IsPlaying (string name) {
		var index = SFXList.FindIndex (sFXObject => sFXObject.name == name);
		if (index < 0) {
			Debug.LogWarning ("Index out of range. " + name + " not found. It's correct name of this sound?");
			return false;
		}
		// Random entries report false whether or not they are sounding.
		if (SFXList [index].isRandom) {
			return false;
		}
		return SFXList [index].audioSource.isPlaying;
	}

	// ループ再生
	public void PlayLoopSFX (GameObject _go, string _name, float _loopStart, float _loopEnd) {

		int index = SFXList.FindIndex (sFXObject => sFXObject.name == _name);

		if (index < 0) {
			Debug.LogWarning ("Index out of range. " + _name + " not found. It's correct name of this sound?");
			return;
		}

		// These two names loop on the shared child source, moved once to _go's position. Any other
		// name loops on an AudioSource on _go, created if absent, so the sound moves with _go.
		if (_name == "Ratchet" || _name == "Airratchet") {
			SFXList [index].audioSource.transform.position = _go.transform.position;
			if (SFXList [index].isRandom) {
				SoundManagerSFXList sfxListData = gameObject.transform.GetChild (index).GetComponent <SoundManagerSFXList> ();
				var pitch = sfxListData.PitchRange;
				int clipLength = sfxListData.sfxlist.Length;
				SFXList [index].audioSource.clip = sfxListData.sfxlist [Random.Range (0, clipLength)];
				SFXList [index].audioSource.pitch = Random.Range (pitch.x, pitch.y);
			}

			// LoopedObjectの生成
			LoopedObject lo = new LoopedObject ();
			lo.audioSource = SFXList [index].audioSource;
			lo.go = _go;
			// Starting at 0 plays the part before loopStart once before looping begins.
			lo.audioSource.time = 0;
			lo.loopStart = _loopStart;
			lo.loopEnd = _loopEnd;
			loopedAudio.Add (lo);
			lo.audioSource.Play ();
		} else {
			AudioSource audioSource = _go.GetComponent <AudioSource> ();
			if (audioSource == null) {
				audioSource = _go.AddComponent <AudioSource> ();
			}
			audioSource.clip = SFXList [index].audioSource.clip;
			if (SFXList [index].isRandom) {
				SoundManagerSFXList sfxListData = gameObject.transform.GetChild (index).GetComponent <SoundManagerSFXList> ();
				var pitch = sfxListData.PitchRange;
				int clipLength = sfxListData.sfxlist.Length;
				audioSource.clip = sfxListData.sfxlist [Random.Range (0, clipLength)];
				audioSource.pitch = Random.Range (pitch.x, pitch.y);
			}

			// Makes the source fully 3D, so it is heard from _go's position.
			audioSource.spatialBlend = 1f;
			//LoopedObjectの生成
			LoopedObject lo = new LoopedObject ();
			lo.audioSource = audioSource;
			lo.audioSource.time = 0;
			lo.go = _go;
			lo.loopStart = _loopStart;
			lo.loopEnd = _loopEnd;
			loopedAudio.Add (lo);
			lo.audioSource.Play ();
		}

	}

	// 再生位置をループする
	public void LoopSFX () {

		for (int i = 0; i < loopedAudio.Count; i++) {
			// With loopStart 1.0 and loopEnd 3.0, a source at 3.02 s jumps back to 1.0 s. Checked
			// only once per frame, so whatever plays past loopEnd before the check is still heard.
			if (loopedAudio [i].audioSource.time > loopedAudio [i].loopEnd) {
				// ループ部分の最後まできたら、ループ部分の前半に戻って再生し続ける
				loopedAudio [i].audioSource.time = loopedAudio [i].loopStart;
			}
		}

	}

	// ゲームオブジェクトからオーディオリソースを見つけだし、再生を停止する
	public void StopLoopSFX (GameObject _go, bool playEnd) {

		// Only the first entry for _go is handled per call.
		LoopedObject lo = loopedAudio.Find (x => x.go == _go);

		if (lo == null) {
			return;
		}

		// ループ部分の前半だけを再生して終了する
		if (!playEnd) {
			lo.audioSource.Stop ();
		}

		// ループ部分の再生位置をループ部分の最後に設定する
		lo.audioSource.time = lo.loopEnd;

		// Removing the entry ends the rewinding in LoopSFX. When playEnd is true, the source then
		// plays on from loopEnd to the end of the clip.
		loopedAudio.Remove (lo);
	}

	public bool IsLooping (GameObject _go) {

		LoopedObject lo = loopedAudio.Find (x => x.go == _go);

		if (lo != null) {
			return true;
		}
		return false;
	}

	/// <summary>
	/// Unity calls Update every frame, which is what makes the loop points take effect.
	/// </summary>
	void Update () {
		// ループをさせる処理
		LoopSFX ();
	}

}
