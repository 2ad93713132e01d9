/*
 * Drives the spin lifecycle of a slots subview, which is initialized with the subview and its
 * State and is then activated, entered and exited. It covers manual spins and auto spins, which
 * start with a count and can be stopped, restarted or ended. Free spins begin and end as
 * coroutines. Spin and bonus results are also handled as coroutines, and the choreography can be
 * skipped.
 */
using DorveRo.MyVegas.Mobile.Network.Models.Games.SlotsModels;
using System.Collections;

public interface ISpinController
{
	float VariableReelStopTime { get; set; }

	void Initialize(SlotsSubView subview, State slotsState);

	void Activate();

	void Enter();

	void Exit();

	IEnumerator PlayOpeningAnimation();

	void SpinButtonPressed();

	IEnumerator SpinResultHelper(ISpinResult spinResult);

	void SetSpinning(bool spinEnabled);

	bool IsSpinning();

	bool TryStartAutoSpin(int autospins);

	bool IsAutoSpinMode();

	bool WillExitAutoSpinMode();

	void StopAutoSpin(bool preserve = false);

	void RestartAutoSpins();

	void EndAutoSpins();

	void DisableSpinButton();

	void SendFreeSpinRequest();

	IEnumerator BeginFreeSpins(int freespins);

	IEnumerator EndFreeSpins();

	bool IsFreeSpinMode();

	void SetFreeSpinMode(bool isFreeSpinMode);

	IEnumerator HandleSpinResult(ISpinResult spinResult);

	IEnumerator HandleBonusResult(ISpinResult spinResult);

	IEnumerator SkipCoreography();

	void OnViewWillDisappear();
}
