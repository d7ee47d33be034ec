/*
 * Gives a reward as a type string and an integer amount.
 */
namespace TaurusXAdSdk.Common {
    public interface IRewardItemClient {
        string GetRewardType();

        int GetAmount();
    }
}
