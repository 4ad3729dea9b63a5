/*
 * Fetches online track lists and single track files over HTTP with Unity WWW coroutines. Awake
 * starts GetTracks on the first instance, which loads the main list and, on PS3, the PS3 list once
 * the main one is done. Each list fetch reads a file holding a base URL, then that URL plus
 * "tracks.txt", caches it to disk, hands the lines to TrackRepository, waits for its task and
 * publishes the result into GUISettingss. The download methods reuse the stored base URL and
 * report through flags and trackData that callers poll.
 */
using System;
using System.Text.RegularExpressions;
using UnityEngine;
using System.Collections;

[Serializable]
public class TrackDownloader : MonoBehaviour
{
		[NonSerialized]
		private static TrackDownloader instance;
		[NonSerialized]
		private static bool loadedOnce;
		public byte[] trackData;

		public bool isTrackLoaded = true;
		public bool isListLoaded;

		public bool isListLoadedPS3;
		public bool errorLoading;
		public bool errorLoadingPS3;

		private string serverURL = "http://tracks.example/Motorbike/Tracks/tracksurl.txt";
		private string trackPath;

		private string serverURLPS3 = "http://tracks.example/Motorbike/PS3Tracks/tracksurl.txt";
		private string trackPathPS3;

		private WWW track;
		public void Awake()
		{
				// Static flag lets only the first instance fetch lists; later copies return
				// without becoming the instance. The first one is kept across scene loads, so
				// its fetch goes on and later scenes still reach it.
				if (loadedOnce)
						return;
				loadedOnce = true;
				instance = this;
				DontDestroyOnLoad(gameObject);
				StartCoroutine(GetTracks());
		}

		public IEnumerator GetTracks()
		{
				StartCoroutine(GetTracksOnline());
				// The PS3 fetch begins after 12 seconds and still waits in its own loop until
				// isListLoaded is true.
				yield return new WaitForSeconds(12);

				var isPS3 = Application.platform == RuntimePlatform.PS3;
				if (isPS3) {
						StartCoroutine(GetPS3TracksOnline());
				}
		}

		public static TrackDownloader GetInstance()
		{
				return instance;
		}

		private string[] trackList;
		private string[] trackListPs3;
		private bool isOffline;
		private bool isOfflinePS3;

		private IEnumerator GetTracksOnline()
		{
				isListLoaded = false;
				errorLoading = false;

				yield return new WaitForSeconds(1);

				var tr = new Track();
				// The repository's list is the fallback kept when either request fails; a
				// successful fetch replaces it with the server's lines.
				trackList = TrackRepository.Instance.GetOnlineTrackList();

				var page = new WWW(serverURL);
				yield return page;
				// A response holding "</" is taken as markup rather than the expected text and
				// counts as a failure, as does any request error.
				if (!string.IsNullOrEmpty(page.error) || page.text.Contains("</")) {
						if (this.trackList == null) {
								this.trackList = new string[0];
						}
						isOffline = true;
						
				} else {

						// The trimmed text is the base URL that "tracks.txt" and every track file
						// name are appended to.
						trackPath = page.text.Trim();
						page = new WWW(trackPath + "tracks.txt");
						yield return page;
						if (!string.IsNullOrEmpty(page.error) || page.text.Contains("</")) {
								if (this.trackList == null) {
										this.trackList = new string[0];
								}
								isOffline = true;
						    
						} else {
							isListLoaded = false;
							// Splits on "\n" only, so a trailing newline gives an empty last entry
							// and "\r" stays on lines from CRLF text.
							trackList = Regex.Split(page.text, "\n");	

							System.IO.File.Delete(tr.GetOfflineDirectoryPath() + "/tracks.txt");
 							System.IO.File.WriteAllText(tr.GetOfflineDirectoryPath() + "/tracks.txt", page.text);
						}
				}
				TrackRepository.Instance.ProcessTrackList(trackList);
				
				// Checks once per frame until the repository reports the list task done.
				while(!TrackRepository.Instance.IsTaskComplete)
					yield return null;
				
				GUISettingss.onlineTrackList = TrackRepository.Instance.TrackList;
				trackList = null;
				// Set last so callers polling this flag see the published list already in
				// GUISettingss.
				isListLoaded = true;
		}

		public IEnumerator DownloadTrack(string trackName)
		{
				// The offline flag is never cleared here, so after a failed list fetch every
				// download fails at once without a request.
				if (isOffline) {
						errorLoading = true;
						yield break;
				}
				isTrackLoaded = false;
				errorLoading = false;
				
				// Spaces are escaped, e.g. "Big Hill" becomes trackPath + "Big%20Hill.trk".
				track = new WWW(trackPath + trackName.Replace(" ", "%20") + ".trk");
				

				yield return track;
				// A head tag in the body marks an HTML page instead of track data.
				if (!string.IsNullOrEmpty(track.error) || track.text.Contains("<head>") || track.text.Contains("<HEAD>")) {
						Debug.Log("Error Loading the Track Online. " + track.error);
						errorLoading = true;
				} else {
						trackData = track.bytes;
						isTrackLoaded = true;
				}
		}

		private IEnumerator GetPS3TracksOnline()
		{
				// Polls once per second until the main list fetch has finished.
				while (!isListLoaded)
						yield return new WaitForSeconds(1);

				isListLoadedPS3 = false;
				errorLoadingPS3 = false;

				var trackListPS3 = TrackRepository.Instance.GetPS3TrackList();
				Track tr = new Track();
				var page = new WWW(serverURLPS3);
				yield return page;
				if (!string.IsNullOrEmpty(page.error) || page.text.Contains("</")) {
						if (trackListPS3 == null) {
								trackListPS3 = new string[0];
						}
						isOfflinePS3 = true;
						
				} else {

						trackPathPS3 = page.text.Trim();
						page = new WWW(trackPathPS3+ "tracks.txt");
						yield return page;
						if (!string.IsNullOrEmpty(page.error) || page.text.Contains("</")) {
								if (trackListPS3 == null) {
										trackListPS3 = new string[0];
								}
								isOfflinePS3 = true;
						    
						} else {
							isListLoadedPS3 = false;
							trackListPS3 = Regex.Split(page.text, "\n");
							
							System.IO.File.Delete(tr.GetPS3DirectoryPath() + "/tracks.txt");
 							System.IO.File.WriteAllText(tr.GetPS3DirectoryPath() + "/tracks.txt", page.text);
						}
				}
				TrackRepository.Instance.ProcessTrackListPs3(trackListPS3);
				while(!TrackRepository.Instance.IsTaskPs3Complete)
						yield return null;

				GUISettingss.ps3TrackList = TrackRepository.Instance.TrackListPs3;
				
				trackListPS3 = null;
				isListLoadedPS3 = true;
		}

		public IEnumerator DownloadPS3Track(string trackName)
		{
				if (isOfflinePS3) {
						errorLoadingPS3 = true;
						yield break;
				}
				// Uses the same isTrackLoaded, track and trackData fields as DownloadTrack, but
				// reports failure through errorLoadingPS3.
				isTrackLoaded = false;
				errorLoadingPS3 = false;
				track = new WWW(trackPathPS3 + trackName.Replace(" ", "%20") + ".trk");
				yield return track;
				if (!string.IsNullOrEmpty(track.error) || track.text.Contains("<head>") || track.text.Contains("<HEAD>")) {
						Debug.Log("Error Loading the Track Online");
						errorLoadingPS3 = true;
				} else {
						trackData = track.bytes;
						isTrackLoaded = true;
				}
		}

}
