/*
 * A coroutine that registers a user through a UsersController, taking an onComplete callback.
 */
using System;
using System.Collections;

namespace DorveRo.Network
{
    public interface IUserRegistrationProvider
    {
        IEnumerator Register(UsersController users, Action onComplete);
    }
}
