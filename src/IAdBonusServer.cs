using System;
using DorveRo.Network.Models;

/// <summary>
/// The server side of the rewarded video bonus: collects the chips for a watched video.
/// </summary>
public interface IAdBonusServer
{
	void VideoBonus_Collect(Action<Balances> successCallback, Action failureCallback);
}
