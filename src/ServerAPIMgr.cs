/*
 * Static helpers that post form data to PHP endpoints under a configurable base URL and report
 * results through callbacks. The three request methods are coroutines that yield the web request.
 * Each normalizes the serial with NFKC, posts it and, on completion, either maps the response text
 * to a RESULT_CODE or passes the raw body along. Login state is just the presence of one
 * PlayerPrefs key holding the normalized serial.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Networking;

public static class ServerAPIMgr
{
    private const string LOGIN = "api_login.php";
    private const string REECHECK = "api_reecheck.php";
    private const string REGISTRATION = "api_registration.php";
    internal static string URL = "https://cart.registration.example/devAPI/";
    private const string LOGIN_PREF = "login_pref";
    
    /// <summary>
    /// Outcomes reported to callbacks. NO_INTERNET stands for any unsuccessful request, including
    /// HTTP error statuses, not only lost connectivity.
    /// </summary>
    public enum RESULT_CODE
    {
        NONE,
        NO_INTERNET,
        SERIAL_VALID,
        SERIAL_INVALID,
        REGISTERED_BEFORE,
        REGISTERED,
        VALID
    }

    private static UnityWebRequest GetRequest(string api, WWWForm formData)
    {
        // The endpoint file name is appended after a slash to whatever base URL is current at call
        // time.
        var url = URL + "/" + api;
        return UnityWebRequest.Post(url, formData);
    }

    public static IEnumerator RequestLogin(string REE, Action<RESULT_CODE> callback = null)
    {
        // NFKC folds compatibility characters, so a full-width "ＡＢ１２" is sent as "AB12".
        string normalizedString = REE.Normalize(System.Text.NormalizationForm.FormKC);
        WWWForm formData = new WWWForm();
        formData.AddField("serial", normalizedString);

        using (UnityWebRequest www = GetRequest(LOGIN, formData))
        {
            // Execution resumes here on a later frame once the request finishes; the using block
            // disposes the request afterwards.
            yield return www.SendWebRequest();

            if (www.result != UnityWebRequest.Result.Success)
            {
                Debug.Log(www.error);
                callback?.Invoke(RESULT_CODE.NO_INTERNET);
            }
            else
            {
                Debug.Log(www.downloadHandler.text);
                // The match is exact and case-sensitive. A body outside the listed words,
                // including trailing whitespace, leaves the callback uncalled.
                switch (www.downloadHandler.text)
                {
                    case "registered":
                        callback?.Invoke(RESULT_CODE.REGISTERED);
                        break;
                    case "valid":
                        callback?.Invoke(RESULT_CODE.VALID);
                        break;
                    case "not_valid":
                        {
                            callback?.Invoke(RESULT_CODE.SERIAL_INVALID);
                        }
                        break;
                }
            }
        }
    }

    public static IEnumerator RequestREECheck(string REE, Action<RESULT_CODE> callback = null)
    {
        string normalizedString = REE.Normalize(System.Text.NormalizationForm.FormKC);
        WWWForm formData = new WWWForm();
        formData.AddField("serial", normalizedString);

        using (UnityWebRequest www = GetRequest(REECHECK, formData))
        {
            yield return www.SendWebRequest();

            if (www.result != UnityWebRequest.Result.Success)
            {
                Debug.Log(www.error);
                callback?.Invoke(RESULT_CODE.NO_INTERNET);
            }
            else
            {
                Debug.Log(www.downloadHandler.text);
                // This endpoint answers with a different vocabulary from login, but
                // "serial_invalid" maps to the same SERIAL_INVALID code.
                switch (www.downloadHandler.text)
                {
                    case "serial_valid":
                        callback?.Invoke(RESULT_CODE.SERIAL_VALID);
                        break;
                    case "registered_before":
                        callback?.Invoke(RESULT_CODE.REGISTERED_BEFORE);
                        break;
                    case "serial_invalid":
                        {
                            callback?.Invoke(RESULT_CODE.SERIAL_INVALID);
                        }
                        break;
                }
            }
        }
    }

    public static IEnumerator RequestPostData(
        string REE,
        string email,
        string name,
        string furigana,
        string tel,
        string yubin,
        string address1,
        string address2 = "",
        string company = "",
        string compFurigana = "",
        string fax = "",
        bool userConsent = false,
        string ken = "",
        string comments = "",
        Action<string> callback = null)
    {
        string normalizedString = REE.Normalize(System.Text.NormalizationForm.FormKC);
        var encoding = System.Text.Encoding.UTF8;

        // Every field is sent UTF-8 encoded so non-ASCII names and addresses survive the post.
        // Optional fields still go out, as empty strings.
        WWWForm formData = new WWWForm();
        formData.AddField("serial", normalizedString, encoding);
        formData.AddField("email", email, encoding);
        formData.AddField("name", name, encoding);
        formData.AddField("furigana", furigana, encoding);
        formData.AddField("tel", tel, encoding);
        formData.AddField("yubin", yubin, encoding);
        formData.AddField("address1", address1, encoding);
        formData.AddField("address2", address2, encoding);
        formData.AddField("comments", comments, encoding);
        formData.AddField("company", company, encoding);
        formData.AddField("compFurigana", compFurigana, encoding);
        // The consent flag travels as "1" or "0" text.
        formData.AddField("keisaikyoka", userConsent ? "1" : "0", encoding);
        formData.AddField("fax", fax, encoding);
        formData.AddField("ken", ken, encoding);
        // Stamped from the device's local clock as a four-digit year, month and day joined by
        // dashes.
        formData.AddField("registration_date", System.DateTime.Now.ToString("yyyy-MM-dd"), encoding);

        using (UnityWebRequest www = GetRequest(REGISTRATION, formData))
        {
            yield return www.SendWebRequest();

            if (www.result != UnityWebRequest.Result.Success)
            {
                Debug.Log(www.error);
                // On failure the callback gets the literal "error"; on success it gets the server
                // body unparsed.
                callback?.Invoke("error");
            }
            else
            {
                Debug.Log(www.downloadHandler.text);
                callback?.Invoke(www.downloadHandler.text);
            }
        }
    }


    /// <summary>
    /// Stores the same NFKC form used in requests, so a saved serial matches what the server saw.
    /// </summary>
    public static void SaveLogin(string REE)
    {
        string normalizedString = REE.Normalize(System.Text.NormalizationForm.FormKC);
        PlayerPrefs.SetString(LOGIN_PREF, normalizedString);
    }

    public static void Logout()
    {
        PlayerPrefs.DeleteKey(LOGIN_PREF);
    }

    public static bool IsLogginIn()
    {
        // Only the presence of the key counts, whatever value it holds.
        return PlayerPrefs.HasKey(LOGIN_PREF);
    }
}
