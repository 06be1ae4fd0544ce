/*
 * When the component starts, requests a time value from a web service and waits for the download
 * by yielding once per frame. It then parses the time attribute of the returned XML root as a long
 * and logs it both as a TimeSpan and as a date.
 */
using UnityEngine;
using System.Collections;
using System.Xml;
using System;

public class DateTracker : MonoBehaviour {
	private IEnumerator Start()
	{
		WWW dateRequest = new WWW("nist.time.gov/actualtime.cgi?lzbc=siqm9b");
		while(!dateRequest.isDone){
			yield return dateRequest.progress;
		}
		XmlDocument doc = new XmlDocument();
		// With no resolver, external DTDs and entities named in the response are not fetched.
		doc.XmlResolver = null;
		doc.LoadXml(dateRequest.text);
		XmlElement root = doc.DocumentElement;
		
		long t = long.Parse(root.GetAttribute("time"));
		DateTime dt = new DateTime(t);
		TimeSpan span = new TimeSpan(t);

		Debug.Log(span.ToString());
		Debug.Log(dt.ToLongDateString());
	}
}
