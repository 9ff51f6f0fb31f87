/*
 * Keeps one Npgsql connection for the whole process in static fields. CriarConexao must run first.
 * It builds the connection string from lookup-table text plus the server and database name held in
 * AppPaths, then creates the connection object. Ativa_Testar_Conexao opens that connection on
 * demand, and FecharConexao closes it and swallows any error. Callers reach the same object
 * through Conexao.
 */
using System;
using System.Data;
using Localization;
using Npgsql;
using PathConfig;

namespace Cliente_Saldo
{
    public static class ConexaoNqgSql
    {
        private static NpgsqlConnection pgDatabase;

        private static string connectionString;

        public static string NomeEmpresa { get; set; }

        public static void CriarConexao()
        {
            connectionString = StringTable.Get(294) + AppPaths.GetDatabaseServer() + StringTable.Get(312) + AppPaths.GetDatabaseName() + StringTable.Get(390);
            // Replaces any earlier object without closing it. Every caller sees the new one on its
            // next read of Conexao.
            pgDatabase = new NpgsqlConnection(connectionString);
        }

        public static NpgsqlConnection Conexao
        {
            get
            {
                return pgDatabase;
            }
        }

        public static bool Conexao_Aberta()
        {
            // pgDatabase is null until CriarConexao runs, so calling this earlier throws
            // NullReferenceException.
            return pgDatabase.State == ConnectionState.Open;
        }

        public static void Ativa_Testar_Conexao()
        {
            var naoAberta = pgDatabase.State != ConnectionState.Open;
            var naoExecutando = pgDatabase.State != ConnectionState.Executing;
            try
            {
                // Open is skipped when the connection is already open or executing, so repeated
                // calls before each command are cheap.
                if (naoAberta & naoExecutando)
                {
                    pgDatabase.Open();
                }
            }
            catch (Exception ex)
            {
                // The rethrown Exception carries only the prefix and message text, so the original
                // exception type and stack trace are not attached.
                throw new Exception(StringTable.Get(490) + ex.Message);
            }
        }

        public static void FecharConexao()
        {
            try
            {
                pgDatabase.Close();
            }
            catch
            {
            }
        }
    }
}
