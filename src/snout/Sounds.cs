/*
 * A single shared audio object. setContent must supply a ContentManager before initialize, and
 * initialize must run before any volume or play call, because it loads each effect and creates the
 * one reusable instance per effect that those calls use. Effect volume and music volume are chosen
 * separately, by index into volumes. Game music streams as a Song through MediaPlayer, while the
 * menu loop and the cheat sound are looping instances that pause and resume rather than restart.
 * One-shot effects play only when their instance is stopped, and the menu and cursor hooks map
 * game events onto these effects.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;


namespace snout
{
    /// <summary>
    /// Sounds.Instance.setContent(Content);
    /// Sounds sounds = Sounds.Instance;
    /// sounds.startGameMusic();
    /// 
    /// </summary>
    public sealed class Sounds
    {
        /// <summary>
        /// Must be assigned through setContent before initialize or startGameMusic, both of which
        /// load through it.
        /// </summary>
        public ContentManager content;
        Song GameMusic;
        
        SoundEffect beepSnd;
        SoundEffectInstance beepSndInstance;
        SoundEffect rrSnd;
        SoundEffectInstance rrSndInstance;
        SoundEffect rlSnd;
        SoundEffectInstance rlSndInstance;
        
        SoundEffect pickupSnd;
        SoundEffectInstance pickupSndInstance;

        SoundEffect dropSnd;
        SoundEffectInstance dropSndInstance;

        SoundEffect menuLoop;
        SoundEffectInstance menuLoopInstance;

        SoundEffect cheatSnd;
        SoundEffectInstance cheatSndInstance;

        /// <summary>
        /// Indices into volumes rather than levels; the default of 2 gives 0.66.
        /// </summary>
        public int soundVolume = 2;
        public int musicVolume = 2;
        /// <summary>
        /// Index 0 mutes; a state outside 0 to 3 makes the setters throw IndexOutOfRangeException.
        /// </summary>
        public float[] volumes = new float[] { .0f, .33f, .66f, 1.0f };
        private Sounds() { }

        private static Sounds instance = null;
        private static readonly object padlock = new object();
        /// <summary>
        /// Creates the single instance lazily under a lock, so concurrent first accesses still
        /// produce only one object.
        /// </summary>
        public static Sounds Instance
        {
            get
            {
                lock (padlock)
                {
                    if (instance == null)
                    {
                        instance = new Sounds();
                    }
                    return instance;
                }
            }
        }

        public void initialize()
        {
            rrSnd = content.Load<SoundEffect>("sounds//Whip_01");
            rrSndInstance = rrSnd.CreateInstance();
            rlSnd = content.Load<SoundEffect>("sounds//Whip_02");
            rlSndInstance = rlSnd.CreateInstance();
            beepSnd = content.Load<SoundEffect>("sounds//Plopp-05");
            beepSndInstance = beepSnd.CreateInstance();
            pickupSnd = content.Load<SoundEffect>("sounds//Bassdrum-05");
            pickupSndInstance = pickupSnd.CreateInstance();
            dropSnd = content.Load<SoundEffect>("sounds//SFX-07");
            dropSndInstance = dropSnd.CreateInstance();
            menuLoop = content.Load<SoundEffect>("music//EarthchildLoop");
            menuLoopInstance = menuLoop.CreateInstance();
            cheatSnd = content.Load<SoundEffect>("sounds//air_raid");
            cheatSndInstance = cheatSnd.CreateInstance();
            // Applies the stored levels to the new instances, so levels set before initialize are
            // kept.
            setSoundVolume(soundVolume);
            setMusicVolume(musicVolume);
        }
        public void setContent(ContentManager c)
        {
            this.content = c;
        }
        public void setMusicVolume(int state)
        {
            // Sets both music paths, the streamed Song and the menu loop instance, to the same
            // level; for example, state 1 gives 0.33 to each.
            MediaPlayer.Volume = volumes[state];
            menuLoopInstance.Volume = volumes[state];
            musicVolume = state;

        }
        public void setSoundVolume(int state)
        {
            beepSndInstance.Volume = volumes[state];
            pickupSndInstance.Volume = volumes[state];
            dropSndInstance.Volume = volumes[state];
            rrSndInstance.Volume = volumes[state];
            rlSndInstance.Volume = volumes[state];
            cheatSndInstance.Volume = volumes[state];
            soundVolume = state;
        }
        public void startGameMusic()
        {
            // Loaded on every call; ContentManager returns its cached copy after the first load.
            GameMusic = content.Load<Song>("music//Earthchild");
            MediaPlayer.IsRepeating = true;
            MediaPlayer.Volume = volumes[musicVolume];
            MediaPlayer.Play(GameMusic);
            // Pauses the menu loop so the two musics never overlap; startMenuMusic can later
            // resume it from the same point.
            stopMenuMusic();
        }
        public void stopGameMusic()
        {
            MediaPlayer.Stop();
        }
        public void startMenuMusic()
        {
            // A stopped loop starts from the beginning with looping on; a paused one resumes where
            // it left off.
            if (menuLoopInstance.State == SoundState.Stopped)
            {
                menuLoopInstance.IsLooped = true;
                menuLoopInstance.Play();
            }
            else
            {
                menuLoopInstance.Resume();
            }
        }
        public void stopMenuMusic()
        {
            // Pausing rather than stopping keeps the position for the resume in startMenuMusic.
            if (menuLoopInstance.State == SoundState.Playing)
            {
                menuLoopInstance.Pause();
            }
        }
        public void setPitch(float pitch)
        {
            // Affects only the menu loop; SoundEffectInstance pitch ranges from -1 to 1.
            menuLoopInstance.Pitch = pitch;
        }
        public void playBeep()
        {
            // With one instance per effect, a beep requested while one is still sounding is
            // skipped rather than layered.
            if (beepSndInstance.State == SoundState.Stopped)
                beepSndInstance.Play();
        }
        public void playPickupSnd()
        {
            if (pickupSndInstance.State == SoundState.Stopped)
                pickupSndInstance.Play();
        }
        public void playDropSnd()
        {
            if (dropSndInstance.State == SoundState.Stopped)
                dropSndInstance.Play();
        }
        public void playrrSnd()
        {
            if (rrSndInstance.State == SoundState.Stopped)
                rrSndInstance.Play();
        }
        public void playrlSnd()
        {
            if (rlSndInstance.State == SoundState.Stopped)
                rlSndInstance.Play();
        }
        public void startCheatSnd()
        {
            // Same pause-and-resume pattern as the menu loop, so the alarm continues from where it
            // was paused.
            if (cheatSndInstance.State == SoundState.Stopped)
            {
                cheatSndInstance.IsLooped = true;
                cheatSndInstance.Play();
            }
            else
            {
                cheatSndInstance.Resume();
            }
        }
        public void stopCheatSnd()
        {
            if (cheatSndInstance.State == SoundState.Playing)
            {
                cheatSndInstance.Pause();
            }
        }
        /// <summary>
        /// Up, down and cursor click share the beep; select, cancel and pickup share the pickup
        /// sound.
        /// </summary>
        public void menuUp()
        {
            playBeep();
        }
        public void menuDown()
        {
            playBeep();
        }
        public void menuSelect()
        {
            playPickupSnd();
        }
        public void menuCancel()
        {
            playPickupSnd();
        }
        public void cursorClick()
        {
            playBeep();
        }
        public void cursorPickup()
        {
            playPickupSnd();
        }
        public void cursorDrop()
        {
            playDropSnd();
        }
        public void rotateRight()
        {
            playrrSnd();
        }
        public void rotateLeft()
        {
            playrlSnd();
        }
    }
}
