using System.Collections.Generic;

namespace MT
{
    /// <summary> One named state of a LiteFSM and the time spent in it. </summary>
    public class LiteFSMState
    {
        public string Name { get; private set; }
        public float Time { get; internal set; }

        public LiteFSMState(string name)
        {
            Name = name;
        }
    }

    /// <summary>
    /// Small state machine of named states. Setting NextState switches on the next Update, so a
    /// switch asked for during a frame takes effect in the following one.
    /// </summary>
    public class LiteFSM
    {
        private Dictionary<string, LiteFSMState> mDic_State = new Dictionary<string, LiteFSMState>();
        private string mNextState;

        public LiteFSMState CurrentState { get; private set; }

        public string NextState
        {
            set { mNextState = value; }
        }

        public void Update(float deltaTime)
        {
            if (mNextState != null)
            {
                LiteFSMState state;
                if (!mDic_State.TryGetValue(mNextState, out state))
                {
                    state = new LiteFSMState(mNextState);
                    mDic_State.Add(mNextState, state);
                }
                mNextState = null;
                state.Time = 0f;
                CurrentState = state;
            }
            if (CurrentState != null)
            {
                CurrentState.Time += deltaTime;
            }
        }
    }
}
