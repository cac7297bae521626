// Stand-in for video playback: MonoGame's DesktopGL Video and VideoPlayer throw
// NotImplementedException. These types share their full names and take precedence in the game.
// Nothing is decoded: a clip has the size and duration its .xnb gives, its frame is blank (black),
// and it plays from Play until Stop or until its duration has passed.
using System;
using System.Diagnostics;
using System.Linq;
using System.Runtime.CompilerServices;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace Microsoft.Xna.Framework.Media
{
    public class Video
    {
        public int Width { get; internal set; }
        public int Height { get; internal set; }
        public TimeSpan Duration { get; internal set; }
        internal GraphicsDevice GraphicsDevice;

        // Content.Load<Video> meets the reader name the content builder writes into the .xnb.
        [ModuleInitializer]
        internal static void RegisterReader()
        {
            ContentTypeReaderManager.AddTypeCreator("Microsoft.Xna.Framework.Content.VideoReader", () => new VideoReader());
        }
    }

    class VideoReader : ContentTypeReader<Video>
    {
        protected override Video Read(ContentReader input, Video existingInstance)
        {
            Video video = new Video();
            input.ReadObject<string>(); // the clip's file beside the .xnb, never opened
            video.Duration = TimeSpan.FromMilliseconds(input.ReadObject<int>());
            video.Width = input.ReadObject<int>();
            video.Height = input.ReadObject<int>();
            input.ReadObject<float>(); // frames per second
            input.ReadObject<int>(); // soundtrack type
            IGraphicsDeviceService graphics = (IGraphicsDeviceService)input.ContentManager.ServiceProvider.GetService(typeof(IGraphicsDeviceService));
            video.GraphicsDevice = graphics.GraphicsDevice;
            return video;
        }
    }

    public class VideoPlayer : IDisposable
    {
        Video video;
        Texture2D frame;
        Stopwatch clock = new Stopwatch();

        public MediaState State
        {
            get { return clock.IsRunning && clock.Elapsed < video.Duration ? MediaState.Playing : MediaState.Stopped; }
        }

        public void Play(Video video)
        {
            this.video = video;
            clock.Restart();
        }

        public void Stop()
        {
            clock.Reset();
        }

        public Texture2D GetTexture()
        {
            if (frame == null)
            {
                frame = new Texture2D(video.GraphicsDevice, video.Width, video.Height);
                frame.SetData(Enumerable.Repeat(Color.Black, video.Width * video.Height).ToArray());
            }
            return frame;
        }

        public void Dispose()
        {
            frame?.Dispose();
        }
    }
}
