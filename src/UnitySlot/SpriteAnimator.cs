/*
 * Plays a list of sprites on this object's SpriteRenderer at a fixed frame rate, either forward,
 * looped, or back and forth. Play sorts the frames by name and shows the first one at once. Update
 * then counts down 1/FPS seconds and steps one frame, and the two direction helpers decide whether
 * to wrap, turn or stop. When a run that does not loop ends, EventAnimationComplete is raised.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UnitySlot
{
    public class SpriteAnimator : MonoBehaviour
    {
        private SpriteRenderer SpriteRenderer;
        public int FPS = 30;
        public bool PlayOnAwake;
        public List<Sprite> SpritesData = new List<Sprite>();

        private bool IsPlaying;
        private bool CallAnimationComplete;
	    private int CurrentSpriteNumber;
        private float NextFrameCountdown;

        public event Action EventAnimationComplete = () => { };

        public bool Loop;
        public bool PingPong = false;

        private bool Revert;
        
        void Awake()
        {
            SpriteRenderer = GetComponent<SpriteRenderer>();
            if (PlayOnAwake)
            {
                Play();
            }
        }
        
        void Update()
        {
            if (IsPlaying)
            {
                if (NextFrameCountdown > 0.0f)
                {
                    // Time left over past zero is dropped when the countdown resets, so at most
                    // one frame advances per Update and slow frames stretch the animation.
                    NextFrameCountdown -= Time.deltaTime;
                    if (NextFrameCountdown <= 0.0f)
                    {
                        NextFrameCountdown = 1.0f / FPS;
                        if (!Revert)
                        {
                            NormalDirectionFrameUpdate();
                        }
                        else
                        {
                            ReveseDirectionFrameUpdate();
                        }
                        // Skips the -1 index left behind when a reverse run ends.
                        if (CurrentSpriteNumber > -1 && CurrentSpriteNumber < SpritesData.Count)
                        {
                            SpriteRenderer.sprite = SpritesData[CurrentSpriteNumber];
                        }
                    }
                }

                // Raised in the same Update that showed the last frame, after IsPlaying was
                // cleared.
                if (CallAnimationComplete)
                {
                    CallAnimationComplete = false;
                    EventAnimationComplete();
                }
            }
        }

        private void NormalDirectionFrameUpdate()
        {
            CurrentSpriteNumber++;
            if (CurrentSpriteNumber >= SpritesData.Count)
            {
                if (Loop && !PingPong)
                {
                    CurrentSpriteNumber = 0;
                    return;
                }
                if (PingPong)
                {
                    Revert = true;
                    // Turning at Count - 2 keeps the last frame from showing twice.
                    CurrentSpriteNumber = SpritesData.Count - 2;
                    return;
                }
                // Stepping back keeps the last frame on screen.
                CurrentSpriteNumber--;
                IsPlaying = false;
                CallAnimationComplete = true;
                
                return;
            }
        }

        private void ReveseDirectionFrameUpdate()
        {
            CurrentSpriteNumber--;
            if (CurrentSpriteNumber < 0)
            {
                if (Loop && !PingPong)
                {
                    CurrentSpriteNumber = SpritesData.Count - 1;
                    return;
                }
                // Turns round at the second frame so the first frame is not shown twice.
                if (Loop && PingPong)
                {
                    Revert = false;
                    CurrentSpriteNumber = 1;
                    return;
                }
                // A ping-pong without Loop ends here after one round trip.
                IsPlaying = false;
                EventAnimationComplete();
                return;
            }
        }


        public float AnimationLength
        {
            get
            {
                // Ping-pong replays every frame except the last on the way back. For example, 10
                // sprites at 30 FPS give (10 + 9) / 30 ≈ 0.63 s.
                return (SpritesData.Count + (PingPong? SpritesData.Count - 1 : 0)) / (float)FPS;
            }

        }

        // Call to stop this animation at the last shown frame.
        public void Pause()
        {
            IsPlaying = false;
        }

        public void Resume()
        {
            // Continues from the frame and countdown where Pause stopped.
            IsPlaying = true;
        }

        public void Play()
        {
            // Frames play in name order, not in list order.
            this.SpritesData.Sort(
                (Sprite x, Sprite y) => (string.Compare(x.name, y.name))
            );
            IsPlaying = true;
            Revert = false;
            CurrentSpriteNumber = 0;
            // SpritesData must hold at least one sprite.
            SpriteRenderer.sprite = SpritesData[CurrentSpriteNumber];
            NextFrameCountdown = 1.0f / FPS;
        }
        
        public void Play(List<Sprite> spriteData, bool pingPong = false, bool loop = false)
        {   
            // The list is kept by reference, so Play sorts the caller's own list.
            SpritesData = spriteData;
            PingPong = pingPong;
            Revert = false;
            Loop = loop;
            Play();
        }
    }
}
