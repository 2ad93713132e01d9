/*
 * Bingo backend contract: it starts a game with a callback, draws balls, estimates the prize,
 * updates state after spins, and tracks event time against server time.
 */
using DorveRo.Network.Models;
using System;

public interface IBingoServer
{
	void InitializeNewGame(Action callback);

	int GetNextBingoBall();

	decimal GetEstimatePrizeAmount();

	void Play();

	void UpdateBingoServerStateAfterSpin(BingoPerSpinState spinState);

	void UpdateBingoServerState();

	void SetServerDeltaTime(DateTime serverTime);

	TimeSpan GetEventTimeLeft();

	void SetStartTimeDelta(TimeSpan delta);
}
