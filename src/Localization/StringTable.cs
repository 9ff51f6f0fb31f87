/*
 * Maps numeric ids to fixed texts: configuration keys and file names, pieces of the database
 * connection string, SQL statements and column names, version prefixes, service names and log
 * messages. Callers fetch each text by id through Get, so the numbers are the contract between
 * this table and the rest of the program, and renumbering an entry breaks every caller that uses
 * it. Ids are spaced irregularly, and some texts sit under more than one id: the column name under
 * both 888 and 2840, and the service name under both 3968 and 4028.
 */
using System.Collections.Generic;

namespace Localization
{
    /// <summary>
    /// Textos do programa por número: valores de configuração, SQL e mensagens de log.
    /// </summary>
    internal static class StringTable
    {
        /// <summary>
        /// Filled once during type initialization and only read afterwards through Get. Concurrent
        /// reads from the service thread and from tests therefore need no lock.
        /// </summary>
        private static readonly Dictionary<int, string> textos = new Dictionary<int, string>
        {
            { 0, "ChaveNQgSynchro" },
            { 16, "servidor" },
            { 32, "\"" },
            { 38, "banco" },
            { 62, "NQgSynchroIV2026" },
            { 98, "NQgSynchro-Configuracao-AET" },
            { 226, "AET-Sal-NQg" },
            { 294, "Host=" },
            { 312, ";Database=" },
            { 390, ";Username=nqgsynchro;Password=nqgsynchro;Timeout=15" },
            { 490, "Erro ao abrir a conexão com o banco AET: " },
            { 560, "UPDATE cliente SET situacao_provedor = true WHERE codigo = CAST(@codigo AS integer)" },
            { 756, "UPDATE cliente SET situacao_provedor = false WHERE codigo = CAST(@codigo AS integer)" },
            { 888, "codigo" },
            { 906, "SELECT versao FROM versao_banco" },
            { 1090, "versao" },
            { 1130, "AET 5." },
            { 1146, "AET 6." },
            { 1176, "SELECT codigo, nome, cnpj_cpf, id_classe_cliente FROM cliente ORDER BY codigo" },
            { 2840, "codigo" },
            { 2856, "nome" },
            { 2868, "cnpj_cpf" },
            { 2888, "id_classe_cliente" },
            { 2926, "NQgSynchro" },
            { 2960, "NQgSynchro.cfg" },
            { 2988, "Iniciando o serviço" },
            { 3026, "Serviço {0}: aguardando a thread de integração" },
            { 3092, "Serviço {0}: thread de integração em execução" },
            { 3166, "Serviço {0}: parada solicitada" },
            { 3232, "Serviço {0}: parado" },
            { 3302, "Conectado ao banco AET" },
            { 3382, "Falha ao conectar ao banco AET, tentativa " },
            { 3460, "Erro ao verificar a versão do banco AET" },
            { 3530, "Versão do banco AET aceita" },
            { 3602, "Versão do banco AET recusada, o serviço não vai sincronizar" },
            { 3682, "Iniciando a sincronização" },
            { 3764, "Erro ao iniciar a sincronização" },
            { 3830, "Aguardando a próxima sincronização" },
            { 3918, "Thread de integração encerrada" },
            { 3968, "nqgsynchro" },
            { 4028, "nqgsynchro" },
        };

        /// <summary>
        /// Uses the indexer, so an id that is not in the table throws KeyNotFoundException instead
        /// of returning null. Ids 3026 to 3232 contain a {0} slot for string.Format.
        /// </summary>
        public static string Get(int id)
        {
            return textos[id];
        }
    }
}
