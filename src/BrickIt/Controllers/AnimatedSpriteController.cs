using System;
using System.Runtime.CompilerServices;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace BrickIt.Controllers {
    /// <summary>
    /// Frames advance on System.Timers threads, not the game loop. GetTexture reads Textures at the
    /// current frame; it and the ticks are synchronized, so it never sees a frame mid-update.
    /// </summary>
    public class AnimatedSpriteController {
        public struct AnimInfo {
            public int End;
            public int Start;
            public bool BBackAndForth;
            public bool BLoop;
        }

        public struct Animation {
            public AnimInfo AnimInfo;
        }

        public Animation[] AnimationList;
        public Texture2D GetTexture { [MethodImpl(MethodImplOptions.Synchronized)] get => Textures[_currFrame]; }

        public Rectangle Rect;
        public Rectangle SourceRect;

        private int _animDir = 1;
        public bool BPlaying;
        private readonly double _animInterval;
        private Animation _currentAnimation;
        private int _currFrame = 1;
        private Vector2 _frameSize;
        private readonly int _numFrameWidth;
        private readonly System.Timers.Timer _animTimer;
        private readonly System.Timers.Timer _pauseTimer;
        private readonly int _pauseInterval;
        private readonly bool _usePauseTimer;
        private int _pauseTime;

        public Texture2D[] Textures;
        public Texture2D AnimationTex;

        /// <summary>
        /// myWidth is the number of frames per sheet row, used by UpdateSource.
        /// </summary>
        public AnimatedSpriteController(int myWidth, Vector2 myFrameSize, double animInterval, int start, int end, int pauseInterval, int startDelay) {
            _frameSize = myFrameSize;
            _animInterval = animInterval;
            _numFrameWidth = myWidth;

            Rect.X = 0;
            Rect.Y = 0;

            Rect.Width = Convert.ToInt32(myFrameSize.X);
            Rect.Height = Convert.ToInt32(myFrameSize.Y);

            SourceRect.Width = Rect.Width;
            SourceRect.Height = Rect.Height;

            _currFrame = start;
            UpdateSource();

            _animTimer = new System.Timers.Timer(animInterval);
            _animTimer.Elapsed += AnimTimerTick;
            _animTimer.Start();

            // The pause timer exists only for a positive interval, and _usePauseTimer guards every
            // use of it.
            if (pauseInterval > 0) {
                _pauseTimer = new System.Timers.Timer(pauseInterval);
                _pauseTimer.Elapsed += PauseTimerTick;
            }

            _usePauseTimer = (pauseInterval > 0);
            _pauseInterval = pauseInterval;

            BPlaying = true;
        }

        public void AddAnimation(int animID, int animStart, int animEnd, bool bLoop, bool bBackAndForth) {
            AnimationList[animID] = new Animation {AnimInfo = new AnimInfo {Start = animStart, End = animEnd, BLoop = bLoop, BBackAndForth = bBackAndForth}};
        }

        public void PlayAnimation(int animID) {
            _currentAnimation = AnimationList[animID];
            _currFrame = AnimationList[animID].AnimInfo.Start;
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        private void AnimTimerTick(object sender, System.Timers.ElapsedEventArgs elapsedEventArgs) {
            // Falls back to entry 0 when the current animation starts at 0 but entry 0 does not.
            if (_currentAnimation.AnimInfo.Start == 0 && AnimationList != null && AnimationList[0].AnimInfo.Start != 0) {
                _currentAnimation = AnimationList[0];
            }

            // Start equal to End is a single frame that never advances.
            if (_currentAnimation.AnimInfo.Start != _currentAnimation.AnimInfo.End) {
                _currFrame += _animDir;
                // Without a pause timer the frame wraps to Start on reaching End: with Start 0 and
                // End 16, frames 0 to 15 cycle, matching sixteen textures.
                if (_currFrame == _currentAnimation.AnimInfo.End) {
                    if (!_currentAnimation.AnimInfo.BLoop) {
                        _animTimer.Stop();
                    }
                    if (_usePauseTimer) {
                        // The pause holds the last frame, as the back and forth turn below does.
                        _currFrame = _currentAnimation.AnimInfo.End - 1;
                        _animTimer.Stop();
                        _pauseTimer.Start();
                    }
                    else {
                        _currFrame = _currentAnimation.AnimInfo.Start;
                    }

                    return;
                }
            }

            if (!_currentAnimation.AnimInfo.BBackAndForth) {
                if (_currFrame >= _currentAnimation.AnimInfo.End && _currentAnimation.AnimInfo.BLoop)
                    _currFrame = _currentAnimation.AnimInfo.Start - 1;
            }
            else {
                if (_currFrame == _currentAnimation.AnimInfo.End) {
                    _currFrame = _currentAnimation.AnimInfo.End - 1;
                    _animDir *= -1;
                }
                else if (_currFrame == _currentAnimation.AnimInfo.Start) {
                    _currFrame = _currentAnimation.AnimInfo.Start;
                    _animDir *= -1;
                }
            }

            UpdateSource();
        }

        /// <summary>
        /// The count runs 0, 1, 2, so the reset first happens on the third tick, and the animation
        /// resumes.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        private void PauseTimerTick(object sender, System.EventArgs eArgs) {
            if (_pauseTime > 1) {
                if (_currentAnimation.AnimInfo.BBackAndForth)
                    _animDir *= -1;
                else
                    _currFrame = _currentAnimation.AnimInfo.Start;

                _pauseTimer.Stop();
                _animTimer.Start();

                _pauseTime = 0;
            }

            _pauseTime++;
        }

        public void Stop() {
            _animTimer.Stop();
            BPlaying = false;
        }

        public void Start() {
            _animTimer.Start();
            BPlaying = true;
        }

        /// <summary>
        /// Integer division makes Ceiling a no-op, so row is frame / myWidth and column is the
        /// remainder. With width 4 and frame 6, X is 2 frame widths and Y is 1 frame height. With
        /// width 1, X is 0 and Y is frame times height.
        /// </summary>
        private void UpdateSource() {
            SourceRect.X = Convert.ToInt32(_currFrame*_frameSize.X) -
                           Convert.ToInt32(Math.Ceiling(Convert.ToSingle(_currFrame/_numFrameWidth))*_numFrameWidth*
                                           _frameSize.X);
            SourceRect.Y = Convert.ToInt32(Math.Ceiling(Convert.ToSingle(_currFrame/_numFrameWidth))*_frameSize.Y);
        }
    }
}
