using System;
using System.Linq;
using TelsaFen.Trappist.Client.Util;
using UnityEngine;

/// <summary>
/// Turns microphone loudness into step and jump events. Space and Return simulate them from the
/// keyboard.
/// </summary>
public class VoiceInput : MonoBehaviour, IControls
{
    const int RecorderFrequency = 4000;
    /// <summary>
    /// The buffer holds 170 samples, about 42 ms at 4000 Hz.
    /// </summary>
    const int ProccessedSteps = 34 * 5;
    
    public static float stepTreshold = 0.1f;
    public static float jumpTreshold = 0.5f;
    
    private string micString;
    private AudioClip clip;
    private int readHead;
    private readonly float[] buffer = new float[ProccessedSteps];

    private int jumps = 0;
    private int steps = 0;
    
    public float Volume { get; private set; }

    public event Action StepRecognized;
    public event Action JumpRecognized;

    private void Start()
    {
        // This sets the frame rate for the whole app, not just this component.
        Application.targetFrameRate = 30;
        if (Microphone.devices.Length <= 0)
        {
            Debug.LogWarning("NO MIC");
        }
        else
        {
            micString = Microphone.devices[0];
        }
       
        int minFreq, maxFreq;
        Microphone.GetDeviceCaps(micString, out minFreq, out maxFreq);
        // The clip is a one-second loop, so positions wrap at clip.samples. Caps of zero and zero
        // mean the device takes any rate.
        clip = Microphone.Start(micString, true, 1, minFreq == 0 && maxFreq == 0 ? RecorderFrequency : Mathf.Clamp(RecorderFrequency, minFreq, maxFreq));
        readHead = Microphone.GetPosition(micString);
    }
 
    private void Update()
    {
        #region For editor debug

        if (Input.GetKey(KeyCode.Space))
        {
            // GetKey repeats every frame while held, while GetKeyDown fires once per press.
            FireStepEvent();
        }
        
        if (Input.GetKeyDown(KeyCode.Return))
        {
            FireJumpEvent();
        }

        #endregion
        if (Microphone.devices.Length <= 0)
        {
            return;
        }
  
        FlushToListeners();
    }

    private void FlushToListeners()
    {
        //ignore it while processing or we will lose the head position
        int writeHead = Microphone.GetPosition(micString);
        // Adding clip.samples before the modulo keeps the count positive after a wrap. For
        // example, with 4000 samples, write 10 and read 3990 gives 20.
        int samplesAvaliable = (clip.samples + writeHead - readHead) % clip.samples;
        if (samplesAvaliable < 33)
        {
            return;
        }
        // This always reads the whole 170-sample buffer, but only the new samples in it count:
        // past the write head lie samples from a second ago.
        clip.GetData(buffer, readHead);
        readHead = (readHead + samplesAvaliable) % clip.samples;

        float min = buffer.Take(samplesAvaliable).Min();
        float max = buffer.Take(samplesAvaliable).Max();

        // Half the peak-to-peak range serves as the loudness.
        float volume = (max - min) / 2;
        // A jump fires only when loudness rises past 0.5, so a held shout gives one jump. Steps
        // repeat on every read above 0.1.
        if (Volume < jumpTreshold && volume > jumpTreshold)
        {
            FireJumpEvent();
        }
        else if (volume > stepTreshold)
        {
            FireStepEvent();
        }

        Volume = volume;
    }

    private void FireJumpEvent()
    {
        jumps++;
        // A jump also raises a step, so the runner gets step speed too.
        if (StepRecognized != null)
        {
            StepRecognized();
        }

        if (JumpRecognized != null)
        {
            JumpRecognized();
        }
    }
    
    private void FireStepEvent()
    {
        steps++;
        if (StepRecognized != null)
        {
            StepRecognized();
        }
    }
}
