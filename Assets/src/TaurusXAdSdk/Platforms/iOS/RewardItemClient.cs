/*
 * Immutable holder that returns the reward type and amount given to its constructor; both sit in
 * readonly fields.
 */
using TaurusXAdSdk.Common;

namespace TaurusXAdSdk.Platforms.iOS
{
    public class RewardItemClient : IRewardItemClient
    {
        private readonly string mRewardType;
        private readonly int mAdmount;

        public RewardItemClient(string rewardType, int adMount)
        {
            this.mRewardType = rewardType;
            this.mAdmount = adMount;
        }

        public string GetRewardType()
        {
            return this.mRewardType;
        }

        public int GetAmount()
        {
            return this.mAdmount;
        }
    }
}
