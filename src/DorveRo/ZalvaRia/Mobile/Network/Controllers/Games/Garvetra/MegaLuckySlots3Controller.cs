/*
 * Spin wraps a bodyless POST request, built for the "spin" action through GetPath on the path
 * given to the constructor, in a Transaction typed to DailyBonus and returns it.
 */
using DorveRo.Network;
using DorveRo.ZalvaRia.Mobile.Network.Models;
using DorveRo.MyVegas.Mobile.Network.Models;
using DorveRo.MyVegas.Mobile.Network.Controllers.Games;

namespace DorveRo.ZalvaRia.Mobile.Network.Controllers.Games.Garvetra
{
    public class MegaLuckySlots3Controller : ApiController, IGameController
    {
        public MegaLuckySlots3Controller(string path) : base(path)
        {
         
        }

        public Transaction<DailyBonus> Spin()
        {
            RequestBuilder request = RequestBuilder.Post(GetPath("spin"));

            Transaction<DailyBonus> transaction = new Transaction<DailyBonus>(request);

            return transaction;
        }   
    }
}
