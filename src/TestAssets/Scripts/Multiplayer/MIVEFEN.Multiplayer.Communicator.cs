/*
 * Runs the multiplayer login step. Run sets the state to running and starts a coroutine that calls
 * Login, then waits frame by frame until a callback sets the result. On failure the state becomes
 * finishedWithError; on success it becomes finished one frame later. Login activates the Google
 * Play Games platform, reports success at once if the local user is already authenticated, and
 * then starts Social authentication, whose callback reports the outcome.
 * AnalyticsManager.exitEvent is false until that callback runs. MultiplayerData is created and
 * passed along but has no members.
 */
using System.Collections;

using UnityEngine;


namespace MIVEFEN.Multiplayer {
    public class Communicator : MIVEFEN.Shared.ManagerBase
                              , MIVEFEN.Shared.IRunnable {
        /// <summary>
        /// automaticStart comes from ManagerBase and is set in the inspector.
        /// </summary>
        void    Start() {
            if(automaticStart) {
                Run();
            }
        }

        /////////////////
        // public functions:
        /////////////////
        [ContextMenu("Run Communicator Manager")]
        public void Run() {
            ChangeState(MIVEFEN.Shared.EManagerState.running);
            MultiplayerData data = new MultiplayerData();
            StartCoroutine(AskServerForData(data));
        }

        //////////////////////////////////////////////////
        // private functions:
        //////////////////////////////////////////////////
        private IEnumerator AskServerForData(MultiplayerData data) {
            // 0 means pending, 1 success and -1 failure.
            int loginResult = 0;
            Login(
                (bool success) => {
                    loginResult = success ? 1 : -1;
                }
            );
            while(loginResult == 0) {
                yield return null;
            }
            if(loginResult < 1) {
                ChangeState(MIVEFEN.Shared.EManagerState.finishedWithError);
                yield break;
            }
            yield return null;
            
            ChangeState(MIVEFEN.Shared.EManagerState.finished);
        }

        internal void   Login(System.Action<bool> onEndCallack) {
            GooglePlayGames.PlayGamesPlatform.Activate();
            if(Social.localUser.authenticated && onEndCallack != null) {
                onEndCallack(true);
            }
            // exitEvent stays false while authentication is pending and is set back to true in the
            // callback.
            AnalyticsManager.exitEvent	= false;
            Social.localUser.Authenticate((bool success) => {
                AnalyticsManager.exitEvent = true;
                if(onEndCallack != null) {
                    onEndCallack(success);
                }
            });
        }
    }

    public class MultiplayerData {
    }
}
