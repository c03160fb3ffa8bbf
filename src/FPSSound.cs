/*
 * Drives footstep audio from the CharacterController's squared speed. Start caches the controller
 * and AudioSource, and OnEnable mutes the source. Each Update picks the walking or crouch clip and
 * resumes it from the sample position saved for that clip, so switching back and forth continues
 * where each clip left off. It then scales volume and pitch by speed.
 */
using UnityEngine;

// footstep sound for the first person controller
// 2 states : normal(walking) and crouch(slow movement)
public class FPSSound : MonoBehaviour
{
	public AudioClip FootStepNormal;
	public AudioClip FootStepCrouch;
	private CharacterController characterController;
	private AudioSource FPSAudioSource;
	private float TimeFootStepNormal;
	private float TimeFootStepCrouch;
	
	private float CONST_MIN_VELOCITY_TO_MOVE_SOUND = 1.2f;
	public float maxVol = 1.0f;

	// Use this for initialization
	void Start ()
	{
		characterController =  GetComponent<CharacterController>();
		FPSAudioSource = GetComponent<AudioSource>();	
	}
	
	void OnEnable()
	{
		// OnEnable runs before Start, so the AudioSource is fetched here if it is not yet cached.
		if(!FPSAudioSource)	FPSAudioSource = GetComponent<AudioSource>();	
		FPSAudioSource.volume = 0;
	}
	
	// Update is called once per frame
	void Update ()
	{		
		float velocity = characterController.velocity.sqrMagnitude;	
		// Above a squared speed of 20 the frame is skipped, and clip, volume and pitch stay as
		// they were.
		if(velocity> 20)return;

		if(velocity > CONST_MIN_VELOCITY_TO_MOVE_SOUND)
		{
			
			//AUDIO VOLUME CONTROL
			if((FPSAudioSource.clip != FootStepNormal)) FPSAudioSource.clip = FootStepNormal;
			if(!FPSAudioSource.isPlaying)
			{
				FPSAudioSource.timeSamples =(int) TimeFootStepNormal;
				FPSAudioSource.Play();
			}
			// This branch needs a squared speed above 1.2, so Clamp01 gives 1: volume equals
			// maxVol and pitch is 0.8.
			FPSAudioSource.volume = Mathf.Clamp01(velocity) * maxVol;
			FPSAudioSource.pitch = 0.5f + Mathf.Clamp01(velocity) * 0.3f;
			
			TimeFootStepNormal = FPSAudioSource.timeSamples;
		}
		else
		{
			if((FPSAudioSource.clip != FootStepCrouch)) FPSAudioSource.clip = FootStepCrouch;
			if(!FPSAudioSource.isPlaying)
			{
				FPSAudioSource.timeSamples =(int) TimeFootStepCrouch;
				FPSAudioSource.Play();
			}
			// At squared speed 0.5, volume is 0.5 * maxVol / 5 = 0.1 * maxVol and pitch is 0.65;
			// standing still gives volume 0 while the clip keeps playing.
			FPSAudioSource.volume = Mathf.Clamp01(velocity) * maxVol/5;
			FPSAudioSource.pitch = 0.5f + Mathf.Clamp01(velocity) * 0.3f;
			
			TimeFootStepCrouch = FPSAudioSource.timeSamples;
		}
	}
}
