/*
 * Fetches English front-page news each time the object is enabled and fills up to two message
 * panels. The ServerManager request runs to completion inside the coroutine. The first entry of
 * the result list then goes to panel1, and the second, if there is one, to panel2. Each entry is
 * read as a dictionary keyed by Title, Message, ImageUrl and Url.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json;

public class LoadNews : MonoBehaviour 
{
    public LoginMessagePanelManager panel1;
    public LoginMessagePanelManager panel2;

    void OnEnable()
    {
        // Runs on every enable, so turning the object off and on again repeats the request and
        // refills the panels.
        StartCoroutine(GetNews());
    }

    private IEnumerator GetNews()
    {
        ServerManager server = new ServerManager();
        yield return StartCoroutine(server.GetFrontPageNews("en"));

        // On a failed request or a null value nothing changes, and the panels keep what they
        // showed before.
        if (server.ServerOk && server.Result.Value != null)
        {
            List<object> newsList = server.Result.Value as List<object>;

            if (newsList.Count > 0)
            {
                Dictionary<string, object> news1 = newsList[0] as Dictionary<string, object>;
                panel1.SetPanel(news1["Title"].ToString(),
                                news1["Message"].ToString(),
                                news1["ImageUrl"].ToString(),
                                news1["Url"].ToString());

                // When only one item arrives, panel2 is left as it was.
                if (newsList.Count > 1)
                {
                    Dictionary<string, object> news2 = newsList[1] as Dictionary<string, object>;
                    panel2.SetPanel(news2["Title"].ToString(),
                                    news2["Message"].ToString(),
                                    news2["ImageUrl"].ToString(),
                                    news2["Url"].ToString());
                }
            }
        }
    }
}
