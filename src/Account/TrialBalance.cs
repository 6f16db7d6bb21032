/*
 * Declares an account class that holds no state and whose constructor does nothing.
 */
using SeasonWorkshopCore.Database;
using SeasonWorkshopCore.General;

namespace rental.Account
{
    public class TrialBalance
    {
        public TrialBalance()
        {
        }
    }
}
