/*
 * Carries a round's result between server and client as text. ToString joins ServerIsFirst and the
 * two RoundResult strings with '@', and the string constructor splits them back apart.
 */
using System;
using UnityEngine;
using System.Net.Sockets;

public class ServerCalcResult
{
	public bool ServerIsFirst { get; set; }
	public RoundResult ServerPlayerResult { get; set; }
	public RoundResult ClientPlayerResult { get; set; }

	public ServerCalcResult()
	{ }

	public ServerCalcResult(string data)
	{
		// A round trip needs RoundResult text without '@'. Fewer than three fields throws, and a
		// first field that is not True or False makes bool.Parse throw.
		var fields = data.Split('@');
		ServerIsFirst = bool.Parse(fields[0]);

		ServerPlayerResult = new RoundResult(fields[1]);
		ClientPlayerResult = new RoundResult(fields[2]);
	}

	public override string ToString()
	{
		var strData = ServerIsFirst + "@";
		strData += ServerPlayerResult + "@";
		strData += ClientPlayerResult;

		return strData;
	}
}
