/*
 * Runs the customer SQL over the shared connection in ConexaoNqgSql. Every statement, parameter
 * and column name comes from StringTable. Each method calls Ativa_Testar_Conexao before building
 * its command, so CriarConexao must already have run. Results come back as a row count, a yes/no
 * from a version string, or a list of Cliente_TO. Only the client load closes the connection when
 * it is done.
 */
using System.Collections.Generic;
using System.Data;
using System.Runtime.CompilerServices;
using Localization;
using Npgsql;

namespace Cliente_Saldo
{
    public class Dados
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void TestConnection()
        {
            ConexaoNqgSql.Ativa_Testar_Conexao();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void CloseConnection()
        {
            ConexaoNqgSql.FecharConexao();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal int ExecuteCommand(string codigo, bool ativo)
        {
            string cmdText;
            // ativo chooses between two statements, and both bind the same single parameter to
            // codigo.
            if (ativo)
            {
                cmdText = StringTable.Get(560);
            }
            else
            {
                cmdText = StringTable.Get(756);
            }

            ConexaoNqgSql.Ativa_Testar_Conexao();
            using (var npgsqlCommand = new NpgsqlCommand(cmdText, ConexaoNqgSql.Conexao))
            {
                npgsqlCommand.Parameters.AddWithValue(StringTable.Get(888), codigo);
                // Returns the ExecuteNonQuery count and leaves the shared connection open.
                return npgsqlCommand.ExecuteNonQuery();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal bool CheckDatabaseVersion()
        {
            var versao = string.Empty;
            var text = StringTable.Get(906);
            ConexaoNqgSql.Ativa_Testar_Conexao();
            using (var npgsqlCommand = new NpgsqlCommand(text, ConexaoNqgSql.Conexao))
            {
                var npgsqlDataReader = npgsqlCommand.ExecuteReader(CommandBehavior.Default);
                if (npgsqlDataReader.HasRows)
                {
                    // With several rows, versao keeps only the last row's value. With no rows it
                    // stays empty.
                    while (npgsqlDataReader.Read())
                    {
                        versao = npgsqlDataReader[StringTable.Get(1090)].ToString();
                    }
                }

                npgsqlDataReader.Close();
            }

            // Non-short-circuit |: the result is true when the version text contains either of the
            // two accepted markers.
            return versao.Contains(StringTable.Get(1130)) |
                   versao.Contains(StringTable.Get(1146));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal List<Cliente_TO> LoadClients()
        {
            var list = new List<Cliente_TO>();
            var text = StringTable.Get(1176);
            ConexaoNqgSql.Ativa_Testar_Conexao();
            using (var npgsqlCommand = new NpgsqlCommand(text, ConexaoNqgSql.Conexao))
            {
                var npgsqlDataReader = npgsqlCommand.ExecuteReader(CommandBehavior.Default);
                if (npgsqlDataReader.HasRows)
                {
                    while (npgsqlDataReader.Read())
                    {
                        // A row whose mapping throws is dropped silently, so the list can hold
                        // fewer entries than rows read.
                        try
                        {
                            list.Add(new Cliente_TO
                            {
                                codigo = npgsqlDataReader[StringTable.Get(2840)].ToString(),
                                nome = npgsqlDataReader[StringTable.Get(2856)].ToString(),
                                cnpj_cpf = npgsqlDataReader[StringTable.Get(2868)].ToString(),
                                id_classe_cliente = npgsqlDataReader[StringTable.Get(2888)].ToString()
                            });
                        }
                        catch
                        {
                        }
                    }
                }

                npgsqlDataReader.Close();
            }

            // Closing here means the next call reopens the connection through
            // Ativa_Testar_Conexao.
            ConexaoNqgSql.FecharConexao();
            return list;
        }
    }
}
