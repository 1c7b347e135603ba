/*
 * Server channel for the time account's attendance entries: it reads the entries for an employee
 * id and a date, and stores an entry. It has the calls of iPRIRILORRsVerbindung, each with an
 * RpcAnfrageHeader added.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using JallaTia.Data.TIM.Zeitkonto;

namespace JallaTia.Data.Datenrücktransport.JsonRpc.Kanäle
{
    public interface ITimKanal
    {
        Task<List<ZeitkontoEintrag>> GetPririlorBenutzerAnwesenheitAsync(int MitarbeiterId, DateTime Datum, RpcAnfrageHeader rpcAnfrageHeader);

        /// <summary>
        /// Stores the entry and returns its id.
        /// </summary>
        Task<int> AddOrUpdateBenutzerAnwesenheitAsync(ZeitkontoEintrag Eintrag, RpcAnfrageHeader rpcAnfrageHeader);
    }
}
