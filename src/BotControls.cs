/*
 * Simulated input for a bot runner. A coroutine polls every BotStep seconds until its avatar dies,
 * raycasts ahead for obstacles and picks a loudness value. It then raises JumpRecognized or
 * StepRecognized by comparing that value with VoiceInput's thresholds, so a bot is driven through
 * the same events as voice input.
 */
using System;
using System.Collections;
using Telsafen.Runner.Player;
using UnityEngine;
internal class BotControls : IControls {
    readonly PlayerController botAvatar;

    public BotControls(PlayerController botAvatar) {
        this.botAvatar = botAvatar;
    }

    /// <summary>
    /// 50/1200 s is about 0.042 s between decisions.
    /// </summary>
    public float BotStep { get { return 50/1200f; } }

    private float step;
    public IEnumerator BotCoroutine() {
        while (!botAvatar.IsDead) {
            yield return new WaitForSeconds(BotStep);

            float snd;
            var t = botAvatar.transform;
            // Only colliders on the obstacle layer within 1.7 units straight ahead count as a hit.
            if (Physics.Raycast(new Ray(t.position, t.forward), 1.7f, LayerMask.GetMask("obstacle"))) {
                Debug.DrawLine(t.position, t.forward * 1.7f + t.position, Color.red);
                var v = UnityEngine.Random.value;
                snd = v < 2f ? VoiceInput.jumpTreshold + 0.1f : 0;
            } else {
                snd = UnityEngine.Random.Range(.15f, .5f);
            }


            // Jump is tested first, so a value above both thresholds raises only JumpRecognized.
            if (snd > VoiceInput.jumpTreshold) {
                if (JumpRecognized != null) {
                    JumpRecognized();
                }
            } else if (snd > VoiceInput.stepTreshold) {
                if (StepRecognized != null) {
                    StepRecognized();
                }
            }
        }
    }

    public event Action StepRecognized;
    public event Action JumpRecognized;
}
