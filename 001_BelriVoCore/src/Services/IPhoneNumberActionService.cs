/*
 * Contract for placing a call to a given phone number.
 */
namespace BelriVo.Core.Services
{
    public interface IPhoneNumberActionService
    {
        void MakeCall(string PhoneNumber);
    }
}
