/*
 * Downloads an XML list of apps from ANDROID_URL on start, picks one at random that is not this
 * app, and shows its icon on a UI Image, while onlcick opens the picked link. LoadXML fills
 * linkApp and linkIcon in matching order, so one index selects both a link and its icon, and
 * createIcon then loads that icon as a second coroutine.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;
using UnityEngine.UI;
using Object = System.Object;

public class Moregame : MonoBehaviour {

    public string ANDROID_URL;
    public string IOS_URL;
    Coroutine loadXMLCor;
    private string URL_MOREGAME = string.Empty;
    public GameObject icon;
    public GameObject Sale;

    /// <summary>
    /// Opened by onlcick until LoadXML replaces it with a picked app link.
    /// </summary>
    private string linkMoreGame = "https://play.google.com/store/apps/developer?id=Sample+Studio";
    [HideInInspector]
    public List<string> linkApp = new List<string>();
    [HideInInspector]
    public List<string> linkIcon = new List<string>();
    private int status;
    private string IdGame;

    void Start()
    {
        ReLoadMoreGames();
    }

    public void ReLoadMoreGames()
    {
        // Stops any running download so only one LoadXML coroutine writes these fields at a time.
        if (loadXMLCor != null)
        {
            StopCoroutine(loadXMLCor);
        }
        loadXMLCor = StartCoroutine(LoadXML());
    }

    public IEnumerator LoadXML()
    {
        IdGame = Application.identifier;
        URL_MOREGAME = ANDROID_URL;
        WWW wData = new WWW(URL_MOREGAME);

        yield return wData;
        if (wData.text != "Page not found" && wData.text != string.Empty)
        {
            XmlDocument xml = new XmlDocument();
            // With no resolver, external resources referenced by the XML are not fetched while
            // parsing.
            xml.XmlResolver = null;
            xml.LoadXml(wData.text);

            XmlNodeList nodeSale = xml.SelectNodes("/moregames/sale");

            XmlNodeList nodeApps = xml.SelectNodes("/moregames/app");
            if (nodeApps != null && nodeApps.Count > 0)
            {
                foreach (XmlNode node in nodeApps)
                {
                    linkApp.Add(node["link"].InnerText);
                    linkIcon.Add(node["icon"].InnerText);
                }
                int index = 0;
                int rand = UnityEngine.Random.Range(0, linkApp.Count);
                // Retries up to 20 times to skip links containing this app's identifier; after
                // that the last pick is kept even if it matches.
                while (linkApp[rand].Contains(IdGame) && index < 20)
                {
                    rand = UnityEngine.Random.Range(0, linkApp.Count);
                    index++;
                }
                    linkMoreGame = linkApp[rand];
                StartCoroutine(createIcon(linkIcon[rand]));
                    
            }
            else Debug.Log(" something else!");
        }
       
        else Debug.Log("don't load!");
    }

    IEnumerator createIcon(string linkicon)
    {
        WWW www = new WWW(linkicon);
        yield return www;
        if (www.texture != null)
            icon.GetComponent<Image>().sprite = Sprite.Create(www.texture, new Rect(0.0f,0.0f, www.texture.width, www.texture.height), new Vector2(0,0));
    }
    public void onlcick()
    {
        Application.OpenURL(linkMoreGame);
    }
}
