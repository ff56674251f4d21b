/*
 * Check-in request body: the inherited waiter PIN plus one string Value.
 */
namespace Get.Component.WebServerComponent.WaiterModel.DTOs
{
    public class CheckinRequest : BaseRequest
    {
        public string Value { get; set; }
    }
}
