/*
 * One wallet entry in a loyalty response: an identifier, a name and a decimal balance, each
 * serialized under its own property name.
 */
using System;
using System.Text.Json.Serialization;

namespace Get.Component.WebServerComponent.WaiterModel.DTOs
{
    public class UserWallet
    {
        [JsonPropertyName("Id")]
        public Guid Id { get; set; }
        [JsonPropertyName("Name")]
        public string Name { get; set; }
        [JsonPropertyName("Balance")]
        public decimal Balance { get; set; }
    }
}
