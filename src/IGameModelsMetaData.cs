/*
 * Game metadata: a settable game-to-launch name, common data, state lookup by name, payline
 * display config, and slot paylines as lists of integers.
 */
using Newtonsoft.Json;
using DorveRo.Network.Models;
using System.Collections.Generic;

public interface IGameModelsMetaData
{
	string GameToLaunch { get; set; }

	Common Common { get; }

	IGameModelsState GetState(string stateName);

	IPaylineDisplayConfig GetPaylineDisplayConfig();

	List<List<int>> GetSlotPaylines();
}
