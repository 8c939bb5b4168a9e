/*
 * Single shared client for the restaurant server's REST API. Configure must run first: it sets the
 * base URL with any trailing slash removed, and the token that Request adds as a bearer header
 * when it is non-empty. Master files and single KOTs give null on 404. PostKotAsync turns no
 * network, connection errors and timeouts into code 0, while the GET methods let exceptions reach
 * the caller.
 */
using System.Net;
using System.Net.Http.Headers;
using System.Net.Http.Json;
using System.Text.Json;

namespace WaiterApp.Services;

/// <summary>The restaurant server's REST API: master files, the token and KOTs.</summary>
public class ApiService
{
    public static ApiService Instance { get; } = new();
    private ApiService() { }

    /// <summary>
    /// One static HttpClient serves every request; a request running past 15 seconds is cancelled
    /// with TaskCanceledException.
    /// </summary>
    static readonly HttpClient _http = new() { Timeout = TimeSpan.FromSeconds(15) };
    /// <summary>
    /// Web defaults mean camelCase names, case-insensitive property matching and numbers readable
    /// from strings.
    /// </summary>
    static readonly JsonSerializerOptions _json = new(JsonSerializerDefaults.Web);

    string _serverUrl = "";
    string _jwt = "";

    public void Configure(string serverUrl, string jwt)
    {
        // Trimming avoids a double slash when a path is appended, e.g. "…/" plus "/api/kots".
        _serverUrl = serverUrl.TrimEnd('/');
        _jwt = jwt;
    }

    public bool HasToken => _jwt != "";
    public string HubUrl => _serverUrl + "/hubs/orders";

    HttpRequestMessage Request(HttpMethod method, string path, object? body = null)
    {
        var req = new HttpRequestMessage(method, _serverUrl + path);
        if (_jwt != "") req.Headers.Authorization = new AuthenticationHeaderValue("Bearer", _jwt);
        if (body != null) req.Content = JsonContent.Create(body, options: _json);
        return req;
    }

    /// <summary>A master file of the licence; null when the server has none.</summary>
    public async Task<T?> GetMasterFileAsync<T>(string licNo, string file)
    {
        using var resp = await _http.SendAsync(Request(HttpMethod.Get,
            $"/api/master/{Uri.EscapeDataString(licNo)}/{Uri.EscapeDataString(file)}"));
        if (resp.StatusCode == HttpStatusCode.NotFound) return default;
        resp.EnsureSuccessStatusCode();
        var text = await resp.Content.ReadAsStringAsync();
        // An empty or whitespace body is treated as no file, like a 404.
        return string.IsNullOrWhiteSpace(text) ? default : JsonSerializer.Deserialize<T>(text, _json);
    }

    public async Task<(string jwt, string err)> GetTokenAsync(string licNo, string partnerCode, int waiterId)
    {
        using var resp = await _http.SendAsync(Request(HttpMethod.Post, "/api/token",
            new { licNo, partnerCode, waiterId }));
        // A failure returns an empty token and "status reason", e.g. "401 Unauthorized".
        if (!resp.IsSuccessStatusCode) return ("", $"{(int)resp.StatusCode} {resp.ReasonPhrase}");
        var doc = await resp.Content.ReadFromJsonAsync<JsonElement>(_json);
        return doc.TryGetProperty("token", out var t) ? (t.GetString() ?? "", "") : ("", "no token in the answer");
    }

    /// <summary>The HTTP status and body; (0, reason) when the server can't be reached.</summary>
    public async Task<(int code, string body)> PostKotAsync(KotPayload kot)
    {
        // Checked first so an offline device gets code 0 at once, without waiting for the timeout.
        if (Connectivity.Current.NetworkAccess != NetworkAccess.Internet) return (0, "No network");
        try
        {
            using var resp = await _http.SendAsync(Request(HttpMethod.Post, "/api/kot", kot));
            return ((int)resp.StatusCode, await resp.Content.ReadAsStringAsync());
        }
        catch (HttpRequestException ex) { return (0, ex.Message); }
        catch (TaskCanceledException ex) { return (0, ex.Message); }
    }

    /// <summary>The open KOTs, all of them or one table's.</summary>
    public async Task<List<KotPayload>> GetKotsAsync(int? tableId, bool isRoom)
    {
        // A null tableId asks for all open KOTs and drops isRoom; otherwise the bool is written as
        // True or False.
        var query = tableId is int id ? $"?tableId={id}&isRoom={isRoom}" : "";
        using var resp = await _http.SendAsync(Request(HttpMethod.Get, "/api/kots" + query));
        resp.EnsureSuccessStatusCode();
        // A JSON null body yields an empty list.
        return await resp.Content.ReadFromJsonAsync<List<KotPayload>>(_json) ?? new();
    }

    public async Task<KotPayload?> GetKotAsync(int kotId)
    {
        using var resp = await _http.SendAsync(Request(HttpMethod.Get, $"/api/kots/{kotId}"));
        if (resp.StatusCode == HttpStatusCode.NotFound) return null;
        resp.EnsureSuccessStatusCode();
        return await resp.Content.ReadFromJsonAsync<KotPayload>(_json);
    }
}
