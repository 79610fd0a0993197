/*
 * Tracks whether a user's client and portfolio data has arrived after login and announces it with
 * OnPortfolioLoaded. StartGettingPortfolio clears the wait flag and asks the communication layer
 * for all client data. When the dataset reports the last of that data, the handler sets the flag
 * and raises the event. Progress reports how many client and client-stock rows the application's
 * global dataset holds so far.
 */
namespace TALRANIA.Net.Wpf
{
    using System;
    using TALRANIA.Net.Data;
    using TALRANIA.Net.Communication;

    public class PortfolioLoader
    {
        public event EventHandler<EventArgs> OnPortfolioLoaded;

        private string user;
        private RTCommunication comm;
        private S21DSet dataSet;

        private StateWaitLoginData _waitlogindata = new StateWaitLoginData();
        
        public PortfolioLoader(string userId, RTCommunication allComm, S21DSet dataTerminal)
        {
            user = userId;
            comm = allComm;
            dataSet = dataTerminal; 
            // Subscribed here so a notification arriving before StartGettingPortfolio is still
            // seen. The handler removes itself after the first call; StartGettingPortfolio
            // subscribes it again for the reply to its own request.
            dataSet.OnAllClientLastData += dataSet_OnAllClientLastData;
        }

        public void StartGettingPortfolio()
        {
            // Resetting the flag makes QueryPortfolioComponents send a new request, whose list
            // end the handler, subscribed once, then sees.
            _waitlogindata.HasAllClient = false;
            dataSet.OnAllClientLastData -= dataSet_OnAllClientLastData;
            dataSet.OnAllClientLastData += dataSet_OnAllClientLastData;
            this.QueryPortfolioComponents();
        }
        #region >>>> query portfolio <<<<
        /// <summary>
        /// Sends the request only while HasAllClient is false. Once the data has arrived, calls do
        /// nothing until StartGettingPortfolio clears the flag.
        /// </summary>
        public void QueryPortfolioComponents()
        {
            if (!_waitlogindata.HasAllClient)
                comm.RequestAllClient(user);
        }

        /// <summary>
        /// The handler unsubscribes only after checkIfReady has run. If an OnPortfolioLoaded
        /// subscriber calls StartGettingPortfolio, the subscription that call adds is removed here
        /// again.
        /// </summary>
        void dataSet_OnAllClientLastData(object sender, EventArgs e)
        {
            _waitlogindata.HasAllClient = true;
            checkIfReady();
            dataSet.OnAllClientLastData -= dataSet_OnAllClientLastData;
        }
        #endregion
        public bool IsHasAllData
        {
            get { return _waitlogindata.IsHasAllData; }
        }

        /// <summary>
        /// Reads App.DSetTALRANIA rather than the dataset passed to the constructor. The value
        /// grows as rows arrive, and nothing here sets an upper bound for it.
        /// </summary>
        public int Progress
        {
            get { return _waitlogindata.Count; }
        }

        /// <summary>
        /// OnPortfolioLoaded is raised with null EventArgs, so subscribers must not read its
        /// argument.
        /// </summary>
        private void checkIfReady()
        {
            if (_waitlogindata.IsHasAllData)
            {
                if (this.OnPortfolioLoaded != null)
                    this.OnPortfolioLoaded(this, null);
            }
        }
        /// <summary>
        /// Ready-state for the loader. IsHasAllData currently depends only on HasAllClient, so the
        /// single client-data notification decides readiness.
        /// </summary>
        private class StateWaitLoginData
        {
            public bool HasAllClient;
            
            public bool IsHasAllData
            {
                get { return HasAllClient; }
            }

            public int Count
            {
                get
                {
                    var retval = App.DSetTALRANIA.Client.Rows.Count;
                    retval += App.DSetTALRANIA.Client_Stock.Rows.Count;
                    return retval;
                }
            }
        }
    }
}
