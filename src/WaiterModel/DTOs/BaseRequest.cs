/*
 * Request body part carrying the waiter PIN shared by check-in and check-out.
 */
namespace Get.Component.WebServerComponent.WaiterModel.DTOs
{
    public class BaseRequest
    {
        public string WaiterPin { get; set; }
    }
}
