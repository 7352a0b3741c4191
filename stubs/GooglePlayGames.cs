// Stand-in for the Google Play Games plug-in (sign-in, leaderboards, real-time rooms) and the UnityEngine Social API it serves.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using GooglePlayGames.BasicApi.Multiplayer;

namespace UnityEngine.SocialPlatforms {
    public interface ILocalUser {
        bool authenticated { get; }
        void Authenticate(Action<bool> callback);
    }

    public interface ISocialPlatform {
        ILocalUser localUser { get; }
        void ReportScore(long score, string board, Action<bool> callback);
        void ShowLeaderboardUI();
    }
}

namespace UnityEngine {
    public static class Social {
        // Until a platform is activated, nobody can sign in.
        public static ISocialPlatform Active = new NoSocialPlatform();

        public static ILocalUser localUser { get { return Active.localUser; } }

        public static void ReportScore(long score, string board, Action<bool> callback) {
            Active.ReportScore(score, board, callback);
        }

        public static void ShowLeaderboardUI() {
            Active.ShowLeaderboardUI();
        }

        private class NoSocialPlatform : ISocialPlatform, ILocalUser {
            public ILocalUser localUser { get { return this; } }
            public bool authenticated { get { return false; } }

            public void Authenticate(Action<bool> callback) {
                if (callback != null) {
                    callback(false);
                }
            }

            public void ReportScore(long score, string board, Action<bool> callback) {
                if (callback != null) {
                    callback(false);
                }
            }

            public void ShowLeaderboardUI() {
                Debug.Log("No social platform: leaderboards unavailable");
            }
        }
    }
}

namespace GooglePlayGames.BasicApi.Multiplayer {
    public interface RealTimeMultiplayerListener {
        void OnRoomConnected(bool success);
        void OnLeftRoom();
        void OnRealTimeMessageReceived(bool isReliable, string senderId, byte[] data);
    }

    // A room with one opponent; the host plays the opponent through Sent and Receive.
    public class RealTimeClient {
        // The wire to the opponent: every message sent while connected.
        public readonly List<byte[]> Sent = new List<byte[]>();

        private RealTimeMultiplayerListener listener;
        private bool connected;

        /// <summary>
        /// The room connects at once, with no matchmaking, exactly when the user is signed in; the
        /// real plug-in looks for opponents asynchronously and reports the room later.
        /// </summary>
        public void CreateQuickGame(uint minOpponents, uint maxOpponents, uint variant, RealTimeMultiplayerListener listener) {
            this.listener = listener;
            connected = Social.localUser.authenticated;
            listener.OnRoomConnected(connected);
        }

        public void SendMessageToAll(bool reliable, byte[] data) {
            if (connected) {
                Sent.Add((byte[])data.Clone());
            }
        }

        public void LeaveRoom() {
            RealTimeMultiplayerListener left = listener;
            connected = false;
            listener = null;
            if (left != null) {
                left.OnLeftRoom();
            }
        }

        // Host side: the opponent's message arrives.
        public void Receive(byte[] data) {
            if (connected) {
                listener.OnRealTimeMessageReceived(true, "opponent", data);
            }
        }
    }
}

namespace GooglePlayGames {
    public class PlayGamesPlatform : ISocialPlatform {
        // Best score per leaderboard id, as the Play Games servers keep it.
        public static readonly Dictionary<string, long> Scores = new Dictionary<string, long>();

        public static PlayGamesPlatform Instance { get; private set; }

        private readonly LocalUser user = new LocalUser();
        private readonly RealTimeClient realTime = new RealTimeClient();

        public static PlayGamesPlatform Activate() {
            Instance = new PlayGamesPlatform();
            Social.Active = Instance;
            return Instance;
        }

        public ILocalUser localUser { get { return user; } }

        public RealTimeClient RealTime { get { return realTime; } }

        /// <summary>
        /// Scores go into the static Scores table instead of to Play Games, and a report from a
        /// user who is not signed in is refused with false.
        /// </summary>
        public void ReportScore(long score, string board, Action<bool> callback) {
            bool accepted = user.authenticated;
            if (accepted) {
                long best;
                if (!Scores.TryGetValue(board, out best) || score > best) {
                    Scores[board] = score;
                }
            }
            if (callback != null) {
                callback(accepted);
            }
        }

        public void ShowLeaderboardUI() {
            Debug.Log("Leaderboards: " + Scores.Count);
            foreach (KeyValuePair<string, long> entry in Scores) {
                Debug.Log("Leaderboard " + entry.Key + ": " + entry.Value);
            }
        }

        private class LocalUser : ILocalUser {
            public bool authenticated { get; private set; }

            /// <summary>
            /// Sign-in always succeeds at once, with no UI or network; the real plug-in signs in
            /// through Google Play services and can report failure.
            /// </summary>
            public void Authenticate(Action<bool> callback) {
                authenticated = true;
                if (callback != null) {
                    callback(true);
                }
            }
        }
    }
}
