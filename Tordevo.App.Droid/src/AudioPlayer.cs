/*
 * Plays audio from a URL through one Android MediaPlayer and is registered as the IAudioPlayer
 * dependency service. Play releases any current player, builds a new one off the UI thread, then
 * starts it. Stop releases the player whether or not it is playing.
 */
using Android.App;
using Android.Media;
using Android.Net;
using Tordevo.App.Interfaces;
using System.Threading.Tasks;
using Tordevo.App.Droid;

[assembly: Xamarin.Forms.Dependency(typeof(AudioPlayer))]

namespace Tordevo.App.Droid
{
  public class AudioPlayer : IAudioPlayer
  {
    MediaPlayer _mediaPlayer;
    
    public async void Play(string url)
    {
      // The old player is stopped and released before being replaced.
      if (_mediaPlayer != null)
        Stop();
      
      MediaUrl = url;
      
      _mediaPlayer = await PrepareMedia(url);
      
      // MediaPlayer.Create returns null when creation fails, so nothing starts in that case.
      if(_mediaPlayer != null)
        _mediaPlayer.Start();
    }

    public void Stop()
    {
      if (IsPlaying)
      {
        _mediaPlayer.Stop();
        _mediaPlayer.Release();
        _mediaPlayer = null;
      }
      else if (_mediaPlayer != null)
      {
        _mediaPlayer.Release();
        _mediaPlayer = null;
      }
    }

    public bool IsPlaying
    {
      get
      {
        return _mediaPlayer != null && _mediaPlayer.IsPlaying;
      }
    }

    public string MediaUrl { get; set; }

    private async Task<MediaPlayer> PrepareMedia(string mediaUrl)
    {
      MediaPlayer mediaPlayer = null;

      // Create prepares the source synchronously, so it runs on a thread-pool thread.
      await Task.Run(() => {
        mediaPlayer = MediaPlayer.Create(Application.Context, Android.Net.Uri.Parse(mediaUrl));
      });

      return mediaPlayer;
    }
  }
}
