/*
 * Extension methods that let test code call the host's general-ledger JSON API through an
 * HttpClient, check the status code of each call, and read fields of the replies. Send does the
 * work for every call: it puts the /api/general-ledger prefix before the route, serializes an
 * optional body, asserts the expected status (200 unless given) and parses any reply body. Get,
 * Post and Account are thin wrappers over it, and Message reads the error text from the body of a
 * refused call.
 */
using System.Net.Http.Json;
using System.Text.Json;

namespace RenneVel.GeneralLedger.Tests;

/// <summary>Calls to the host's /api/general-ledger endpoints, as the page scripts make them.</summary>
public static class Api
{
    /// <summary>
    /// The assertion text holds the method, the url, the actual status and the reply, so a failing
    /// test shows what the host answered. An empty reply gives default(JsonElement), whose
    /// ValueKind is Undefined, so any property read on it throws.
    /// </summary>
    public static async Task<JsonElement> Send(this HttpClient client, HttpMethod method, string url, object body = null, int status = 200)
    {
        var request = new HttpRequestMessage(method, "/api/general-ledger" + url) { Content = body == null ? null : JsonContent.Create(body) };
        var response = await client.SendAsync(request);
        var text = await response.Content.ReadAsStringAsync();
        Assert.True(status == (int)response.StatusCode, $"{method} {url}: {(int)response.StatusCode} {text}");
        return text.Length == 0 ? default : JsonDocument.Parse(text).RootElement;
    }

    public static Task<JsonElement> Get(this HttpClient client, string url) => client.Send(HttpMethod.Get, url);

    public static Task<JsonElement> Post(this HttpClient client, string url, object body, int status = 200) => client.Send(HttpMethod.Post, url, body, status);

    /// <summary>
    /// The new account is named "Account " plus its code and has the given type number and optional
    /// parent id; the call must answer 200, and the id is read from the reply.
    /// </summary>
    public static async Task<string> Account(this HttpClient client, string code, int type, string parentId = null) =>
        (await client.Post("/accounts", new { code, name = "Account " + code, type, parentId })).GetProperty("id").GetString();

    /// <summary>
    /// This expects an error reply shaped as error.message, as the 400 replies the tests ask for
    /// are; GetProperty throws KeyNotFoundException when either level is missing.
    /// </summary>
    public static string Message(this JsonElement error) => error.GetProperty("error").GetProperty("message").GetString();
}
