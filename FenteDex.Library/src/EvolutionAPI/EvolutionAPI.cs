/*
 * Calls an HTTP messaging server synchronously to create, query, restart, log out and delete named
 * instances and to send text or media messages. Every public method builds its own HttpClient,
 * sets headers through AddHeaders, sends one request under serverUri, blocks on the task with
 * GetAwaiter().GetResult(), and deserializes the JSON reply into a POCO type; request bodies pass
 * through GetContent. No state is kept between calls. A failure returns null unless isThrowError
 * is true, in which case it is rethrown as a plain Exception built from FullMessageException text,
 * and some status codes map straight to null.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using FenteDex.Library.Extensions;

namespace FenteDex.Library.EvolutionAPI
{
  /// <summary>
  /// Has no fields: the server address and key travel as arguments on every call, so one instance
  /// can serve several servers.
  /// </summary>
  public class EvolutionAPI
  {
    /// <summary>
    /// Posts an Instance with a fixed integration value and QrCode set to true; an empty
    /// phoneNumber is still sent as "", because Instance's attributes drop only null strings.
    /// Unlike the other methods, every non-success status here counts as a failure.
    /// </summary>
    public POCO.CreateResponse CreateInstance(string serverUri, string apikey, string instanceName, string phoneNumber = "", bool isThrowError = false)
    {
      using (var client = new HttpClient())
      {
        AddHeaders(client, apikey);

        var content = GetContent(new POCO.Instance()
        {
          InstanceName = instanceName,
          Integration = "WHATSAPP-BAILEYS",
          Number = phoneNumber,
          QrCode = true
        });

        try
        {
          var response = client.PostAsync(serverUri + "/instance/create", content).GetAwaiter().GetResult();

          // Turning a bad status into an exception routes it through the catches below, so
          // isThrowError decides whether the caller sees it.
          if (!response.IsSuccessStatusCode)
            throw new InvalidOperationException($"Tentativa de conexão com o servidor falhou, status: {response.StatusCode} - {response.ReasonPhrase}");

          var responseContentString = response.Content.ReadAsStringAsync().GetAwaiter().GetResult();
          return JsonConvert.DeserializeObject<POCO.CreateResponse>(responseContentString);
        }
        catch (InvalidOperationException invOpEx)
        {
          // Only the message text survives; the original exception is not attached as an inner
          // exception.
          if (isThrowError)
            throw new Exception(invOpEx.FullMessageException());
        }
        catch (Exception ex)
        {
          if (isThrowError)
            throw new Exception(ex.FullMessageException());
        }
        // Reached when an exception was swallowed because isThrowError is false, so null means a
        // failure or, in the other methods, a mapped status.
        return null;
      }
    }

    /// <summary>
    /// Sends DELETE to /instance/delete/{instanceName} and reads the reply as a DeleteResponse.
    /// </summary>
    public POCO.DeleteResponse DeleteInstance(string serverUri, string apikey, string instanceName, bool isThrowError = false)
    {
      using (var client = new HttpClient())
      {
        AddHeaders(client, apikey);

        try
        {
          var response = client.DeleteAsync(serverUri + "/instance/delete/" + instanceName).GetAwaiter().GetResult();

          if (!response.IsSuccessStatusCode)
          {
            // 404 returns null even when isThrowError is true, so a missing instance is not an
            // error here; other non-success codes still go through the catch.
            if (response.StatusCode == HttpStatusCode.NotFound)
              return null;
            throw new InvalidOperationException($"Tentativa de conexão com o servidor falhou, status: {response.StatusCode} - {response.ReasonPhrase}");
          }
          var responseContentString = response.Content.ReadAsStringAsync().GetAwaiter().GetResult();
          return JsonConvert.DeserializeObject<POCO.DeleteResponse>(responseContentString);
        }
        catch (InvalidOperationException invOpEx)
        {
          if (isThrowError)
            throw new Exception(invOpEx.FullMessageException());
        }
        catch (Exception ex)
        {
          if (isThrowError)
            throw new Exception(ex.FullMessageException());
        }
        return null;
      }
    }

    /// <summary>
    /// Reads connectionState and returns only its nested Instance, so callers get the state without
    /// the wrapper; 404 gives null.
    /// </summary>
    public POCO.Instance GetConnectionStatus(string serverUri, string apikey, string instanceName, bool isThrowError = false)
    {
      using (var client = new HttpClient())
      {
        AddHeaders(client, apikey);

        try
        {
          var response = client.GetAsync(serverUri + "/instance/connectionState/" + instanceName).GetAwaiter().GetResult();

          if (!response.IsSuccessStatusCode)
          {
            if (response.StatusCode == HttpStatusCode.NotFound)
              return null;
            throw new InvalidOperationException($"Tentativa de conexão com o servidor falhou, status: {response.StatusCode} - {response.ReasonPhrase}");
          }
          var responseContentString = response.Content.ReadAsStringAsync().GetAwaiter().GetResult();
          // If the reply has no instance key, Instance stays null and null is returned without
          // error.
          return JsonConvert.DeserializeObject<POCO.ConnectionStateResponse>(responseContentString).Instance;
        }
        catch (InvalidOperationException invOpEx)
        {
          if (isThrowError)
            throw new Exception(invOpEx.FullMessageException());
        }
        catch (Exception ex)
        {
          if (isThrowError)
            throw new Exception(ex.FullMessageException());
        }
        return null;
      }
    }

    /// <summary>
    /// Queries fetchInstances filtered by name; the reply is a JSON array, not a single object.
    /// </summary>
    public POCO.InstanceResponse GetInstanceStatus(string serverUri, string apikey, string instanceName, bool isThrowError = false)
    {
      using (var client = new HttpClient())
      {
        AddHeaders(client, apikey);

        try
        {
          var response = client.GetAsync(serverUri + "/instance/fetchInstances?instanceName=" + instanceName).GetAwaiter().GetResult();

          if (!response.IsSuccessStatusCode)
          {
            if (response.StatusCode == HttpStatusCode.NotFound)
              return null;
            throw new InvalidOperationException($"Tentativa de conexão com o servidor falhou, status: {response.StatusCode} - {response.ReasonPhrase}");
          }
          var responseContentString = response.Content.ReadAsStringAsync().GetAwaiter().GetResult();

          // Picks the first element whose Name equals instanceName by ordinal, case-sensitive
          // comparison; an empty array or no match returns null.
          return JsonConvert.DeserializeObject<List<POCO.InstanceResponse>>(responseContentString).FirstOrDefault(instanceResponse => instanceResponse.Name == instanceName);
        }
        catch (InvalidOperationException invOpEx)
        {
          if (isThrowError)
            throw new Exception(invOpEx.FullMessageException());
        }
        catch (Exception ex)
        {
          if (isThrowError)
            throw new Exception(ex.FullMessageException());
        }
        return null;
      }
    }

    /// <summary>
    /// Sends DELETE to /instance/logout/{instanceName}; the reply has the same shape as a delete,
    /// so DeleteResponse is reused.
    /// </summary>
    public POCO.DeleteResponse LogoutInstance(string serverUri, string apikey, string instanceName, bool isThrowError = false)
    {
      using (var client = new HttpClient())
      {
        AddHeaders(client, apikey);

        try
        {
          var response = client.DeleteAsync(serverUri + "/instance/logout/" + instanceName).GetAwaiter().GetResult();

          if (!response.IsSuccessStatusCode)
          {
            if (response.StatusCode == HttpStatusCode.NotFound)
              return null;
            throw new InvalidOperationException($"Tentativa de conexão com o servidor falhou, status: {response.StatusCode} - {response.ReasonPhrase}");
          }
          var responseContentString = response.Content.ReadAsStringAsync().GetAwaiter().GetResult();
          return JsonConvert.DeserializeObject<POCO.DeleteResponse>(responseContentString);
        }
        catch (InvalidOperationException invOpEx)
        {
          if (isThrowError)
            throw new Exception(invOpEx.FullMessageException());
        }
        catch (Exception ex)
        {
          if (isThrowError)
            throw new Exception(ex.FullMessageException());
        }
        return null;
      }
    }

    /// <summary>
    /// Posts with null content, so no body is sent; the reply is read as a ConnectionStateResponse
    /// with its wrapper kept.
    /// </summary>
    public POCO.ConnectionStateResponse RestartInstance(string serverUri, string apikey, string instanceName, bool isThrowError = false)
    {
      using (var client = new HttpClient())
      {
        AddHeaders(client, apikey);

        try
        {
          var response = client.PostAsync(serverUri + "/instance/restart/" + instanceName, null).GetAwaiter().GetResult();

          if (!response.IsSuccessStatusCode)
          {
            if (response.StatusCode == HttpStatusCode.NotFound)
              return null;
            throw new InvalidOperationException($"Tentativa de conexão com o servidor falhou, status: {response.StatusCode} - {response.ReasonPhrase}");
          }
          var responseContentString = response.Content.ReadAsStringAsync().GetAwaiter().GetResult();
          return JsonConvert.DeserializeObject<POCO.ConnectionStateResponse>(responseContentString);
        }
        catch (InvalidOperationException invOpEx)
        {
          if (isThrowError)
            throw new Exception(invOpEx.FullMessageException());
        }
        catch (Exception ex)
        {
          if (isThrowError)
            throw new Exception(ex.FullMessageException());
        }
        return null;
      }
    }

    /// <summary>
    /// Sends Message as plain text to Number; a 400 reply returns null without raising, even when
    /// isThrowError is true.
    /// </summary>
    public POCO.SendTextResponse SendPlainText(string serverUri, string apikey, string instanceName, POCO.SendRequest sendMessage, bool isThrowError = false)
    {
      using (var client = new HttpClient())
      {
        AddHeaders(client, apikey);

        // Built before the try, so a null sendMessage or Message throws here whatever isThrowError
        // says. "+55" is always prepended to the number after RemoveSpecialChars, and \r is
        // stripped, so CRLF line breaks reach the server as \n.
        var content = GetContent(new
        {
          number = "+55" + sendMessage.Number.RemoveSpecialChars(),
          text = sendMessage.Message.Replace("\r", string.Empty),
        });

        try
        {
          var response = client.PostAsync(serverUri + "/message/sendText/" + instanceName, content).GetAwaiter().GetResult();

          if (!response.IsSuccessStatusCode)
          {
            if (response.StatusCode == HttpStatusCode.BadRequest)
              return null;
            throw new InvalidOperationException($"Tentativa de conexão com o servidor falhou, status: {response.StatusCode} - {response.ReasonPhrase}");
          }
          var responseContentString = response.Content.ReadAsStringAsync().GetAwaiter().GetResult();
          return JsonConvert.DeserializeObject<POCO.SendTextResponse>(responseContentString);
        }
        catch (InvalidOperationException invOpEx)
        {
          if (isThrowError)
            throw new Exception(invOpEx.FullMessageException());
        }
        catch (Exception ex)
        {
          if (isThrowError)
            throw new Exception(ex.FullMessageException());
        }
        return null;
      }
    }

    /// <summary>
    /// Sends File as media. Message serves as the file name and, without its folder or extension,
    /// as the caption: "docs/report.pdf" gives caption "report" and fileName "docs/report.pdf".
    /// </summary>
    public POCO.SendMediaResponse SendMedia(string serverUri, string apikey, string instanceName, POCO.SendRequest sendMessage, bool isThrowError = false)
    {
      using (var client = new HttpClient())
      { 
        AddHeaders(client, apikey);

        // Also built outside the try, with the same "+55" prefix as SendPlainText; a null Message
        // gives a null caption from Path.GetFileNameWithoutExtension rather than an exception.
        var content = GetContent(new
        {
          number = "+55" + sendMessage.Number.RemoveSpecialChars(),
          mediatype = sendMessage.MediaType,
          mimetype = sendMessage.MimeType,
          caption = Path.GetFileNameWithoutExtension(sendMessage.Message),
          media = sendMessage.File,
          fileName = sendMessage.Message,
        });

        try
        {
          var response = client.PostAsync(serverUri + $"/message/sendMedia/" + instanceName, content).GetAwaiter().GetResult();

          if (!response.IsSuccessStatusCode)
          {
            // As with plain text, 400 maps to null whatever isThrowError is.
            if (response.StatusCode == HttpStatusCode.BadRequest)
              return null;
            throw new InvalidOperationException($"Tentativa de conexão com o servidor falhou, status: {response.StatusCode} - {response.ReasonPhrase}");
          }
          var responseContentString = response.Content.ReadAsStringAsync().GetAwaiter().GetResult();
          return JsonConvert.DeserializeObject<POCO.SendMediaResponse>(responseContentString);
        }
        catch (InvalidOperationException invOpEx)
        {
          if (isThrowError)
            throw new Exception(invOpEx.FullMessageException());
        }
        catch (Exception ex)
        {
          if (isThrowError)
            throw new Exception(ex.FullMessageException());
        }
        return null;
      }
    }

    /// <summary>
    /// Applied to DefaultRequestHeaders of the fresh per-call client, so headers are set once per
    /// request and never build up across calls; the key travels in an apikey header.
    /// </summary>
    private void AddHeaders(HttpClient client, string apikey)
    {
      client.DefaultRequestHeaders.UserAgent.ParseAdd("TPPlus.App");
      client.DefaultRequestHeaders.Accept.ParseAdd("*/*");
      client.DefaultRequestHeaders.Add("apikey", apikey);
    }

    /// <summary>
    /// Newtonsoft honors JsonProperty names, so Instance serializes as instanceName, qrcode and the
    /// rest, while anonymous bodies keep their lowercase member names; the body is UTF-8 with an
    /// application/json type.
    /// </summary>
    private StringContent GetContent(object body)
    {
      return new StringContent(JsonConvert.SerializeObject(body), Encoding.UTF8, "application/json");
    }
  }
}
