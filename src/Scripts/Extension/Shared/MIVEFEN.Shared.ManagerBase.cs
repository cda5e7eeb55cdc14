/*
 * Base for managers: it holds an inspector automaticStart flag and a state that ChangeState
 * overwrites unconditionally, always returning true.
 */
using UnityEngine;


namespace MIVEFEN.Shared {
    public class ManagerBase : MonoBehaviour {
        [SerializeField]
        protected internal bool    automaticStart;
        [SerializeField]
        protected internal EManagerState    state;

        /////////////////
        // protected functions:
        /////////////////
        protected internal bool  ChangeState(EManagerState nextState) {
            state = nextState;
            return true;
        }
    }
}
