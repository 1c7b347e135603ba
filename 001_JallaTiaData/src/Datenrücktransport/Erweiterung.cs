/*
 * Supplies JSON helpers for HTTP traffic and a reconnect policy for a SignalR hub connection.
 * Request and response bodies are serialized and parsed with Newtonsoft.Json and are sent as UTF-8
 * with an application/json content type. The policy gives the same delay for every retry request.
 */
using System;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Microsoft.AspNetCore.SignalR.Client;
using Newtonsoft.Json;

namespace JallaTia.Data.Datenrücktransport
{
    internal class UnendlicheRetryPolicy : IRetryPolicy
    {
        public TimeSpan? NextRetryDelay(RetryContext retryContext)
        {
            // SignalR keeps retrying while a non-null delay is returned, so reconnect attempts
            // continue every ten seconds without limit.
            return TimeSpan.FromSeconds(10);
        }
    }

    public static class Erweiterung
    {

        public static async Task<T> ReadAsAsync<T>(this HttpContent Content)
        {
            string erg = await Content.ReadAsStringAsync();

            return JsonConvert.DeserializeObject<T>(erg);
        }

        public static async Task<HttpResponseMessage> PostAsJsonAsync<T>(this HttpClient Client, string Pfad, T Itm)
        {
            var json = JsonConvert.SerializeObject(Itm);

            var content = new StringContent(json, Encoding.UTF8, "application/json");

            return await Client.PostAsync(Pfad, content);
        }

        public static async Task<HttpResponseMessage> PutAsJsonAsync<T>(this HttpClient Client, string Pfad, T Itm)
        {
            var json = JsonConvert.SerializeObject(Itm);

            var content = new StringContent(json, Encoding.UTF8, "application/json");

            return await Client.PutAsync(Pfad, content);
        }
    }
}
