using Cliente_Saldo;
using NLog;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using PathConfig;
using ErrorFormatting;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace CustomerBalanceSync
{
    internal class BalanceSynchronizer
    {
        private static readonly Logger logger;
        private string accessToken;
        private string customerStatus;
        private readonly Dados dados;
        private List<Cliente_TO> customers;
        internal bool isRunning;
        internal Cliente_TO currentCustomer;

        static BalanceSynchronizer()
        {
            logger = LogManager.GetCurrentClassLogger();
        }

        public BalanceSynchronizer()
        {
            this.customerStatus = "";
            dados = new Dados();
            customers = new List<Cliente_TO>();
            currentCustomer = new Cliente_TO();
        }

        internal async Task SyncAllAsync()
        {
            if (isRunning)
            {
                logger.Info("Sincronização em execução. Aguardar 30 segundos para executar novamente.");
                return;
            }

            var stopwatch = new Stopwatch();
            stopwatch.Start();
            // Set before loading customers so an overlapping call returns at the check above. It
            // is cleared after the loop and the connection close, or when loading fails.
            isRunning = true;
            logger.Info("Inicio da sincronização (Clientes que necessitam de consulta de status)");
            logger.Info("Obtendo do banco clientes a serem sincronizados...");
            try
            {
                customers = dados.LoadClients();


                logger.Info("-> Total obtido: " + customers.Count);

                dados.TestConnection();
            }
            catch
            {
                // Without this, isRunning would stay set and every later call would return at once.
                dados.CloseConnection();
                isRunning = false;
                throw;
            }

            // Failed attempts in a row on the current customer.
            int tentativas = 0;
            for (int i = 0; i < customers.Count; i++)
            {
                // Checked before every attempt, retries included, so a stop takes effect after the
                // current customer's attempt.
                if (AppPaths.IsStopRequested())
                {
                    logger.Info("Parada emergencial solicitada!");
                    break;
                }

                // CheckCustomerStatusAsync reads this field, so it must be assigned before that
                // call.
                currentCustomer = customers[i];
                int posicao = i;

                // Such entries are skipped without a retry.
                if (currentCustomer == null || currentCustomer.cnpj_cpf.IsBlank())
                {
                    logger.Error("Dados do cliente invalido (null ou cpf/cnpj vazio)");
                    continue;
                }

                try
                {
                    /// Usa o cnpj do cliente do AET para fazer a consulta / pesquisa do status do cliente
                    string status = await CheckCustomerStatusAsync();
                    // It is blank when the returned status field is empty or when a database
                    // update failed and cleared it.
                    if (status.IsBlank())
                    {
                        logger.Error("Erro ao obter Token do servidor do DorriNex. Verifique o Login e Senha do cliente em cliente_provedor");
                        // Decrementing i cancels the loop's i++, so the same customer is tried
                        // again on the next pass, with a new token request, up to three attempts.
                        i--;
                    }
                    else if (status.ToUpper().Contains("ERRO"))
                    {
                        logger.Info("Token não contem valor valido");
                        accessToken = "";
                        i--;
                    }
                }
                catch (Exception ex)
                {
                    logger.Error(ex.AppendExceptionDetails("Erro obtendo Token"));
                    logger.Info("Token não contem valor valido");
                    accessToken = "";
                    i--;
                }

                // After the third failed attempt in a row the customer is left for the next run.
                tentativas = i < posicao ? tentativas + 1 : 0;
                if (tentativas == 3)
                {
                    logger.Error("Status do cliente " + currentCustomer.codigo + " não obtido após 3 tentativas");
                    tentativas = 0;
                    i++;
                }

                // Ten sleeps of 100 ms block the thread for about one second after every attempt,
                // retries included. 500 customers add roughly 500 seconds to the run.
                for (int m = 0; m < 10; m++)
                {
                    System.Threading.Thread.Sleep(100);
                }
            }

            // Also reached after an emergency stop, because break only leaves the loop.
            dados.CloseConnection();

            logger.Info("Fim da sincronização [Clientes que necessitam de consulta de status]");
            stopwatch.Stop();
            logger.Info("Tempo de execução: {0}", stopwatch.Elapsed);
            isRunning = false;

            return;
        }

        internal void ClearToken()
        {
            accessToken = null;
        }


        //O objetivo desse método é obter o Token e consultar o status do cliente
        //no provedor do cliente.
        internal async Task<string> CheckCustomerStatusAsync()
        {
            // This method takes no customer argument and works on currentCustomer, so the caller
            // must assign it first. A new token is requested on every call.
            logger.Trace("Inicio obtencao do Token");
            string webResult = await RequestTokenAsync();

            // Separar em um "JObject" apenas o que o "Content" retornou.
            JObject newJObjResult = JsonConvert.DeserializeObject<JObject>(webResult);

            // Pega o token do JObject e guarda no campo do token.
            accessToken = newJObjResult["accessToken"].ToString();
            // Only "null" or "***" is written, never the token text.
            logger.Trace("accessToken = " + (this.accessToken == null ? "null" : "***"));

            if (accessToken != null)
            {
                logger.Info("Token obtido");
                logger.Info("Iniciando consulta do cliente do consumidor " + currentCustomer.codigo + " [" + currentCustomer.cnpj_cpf + "]");

                // Usa o token e o CNPJ do cliente para requerer o status dele no provedor.
                string webResult2 = await RequestStatusAsync(accessToken, currentCustomer.cnpj_cpf);

                // Separar em um "JObject" apenas o que o "Content" retornou.
                JObject newJObjResult2 = JsonConvert.DeserializeObject<JObject>(webResult2);

                // Pega o STATUS do cliente que existe no provedor, seja o "message" do retorno SUCCESS
                // (o 'TOKEN' é valido e trouxe o dado do cliente do provedor) ou outro.
                {
                    string returnedStatus = newJObjResult2["status"].ToString();
                    this.customerStatus = returnedStatus;
                    logger.Info("Resultado do status do cliente: " + returnedStatus);

                    // The statuses below are compared case-insensitively. Any value other than
                    // ACTIVE or INACTIVE leaves the database untouched and, being non-blank, does
                    // not cause a retry.
                    logger.Info("Resultado da Consulta: " + currentCustomer.codigo + " [" + currentCustomer.cnpj_cpf + "] - " + "Retorno Status: " + returnedStatus + "]");

                    /// Vai atualizar o status do cliente no AET caso tenha "ACTIVE" no Provedor
                    if (returnedStatus.ToUpper() == "ACTIVE")
                    {
                        // The in-memory flag is set before the class check and the database write,
                        // so it changes even when the row is not updated.
                        currentCustomer.situacao_provedor = true;
                        try
                        {
                            // Only a result of exactly 1 counts as an update. Any other value is
                            // logged as not updated.
                            if (currentCustomer.id_classe_cliente == "-1") //Não atualiza status de clientes da classe sem conexão
                            {
                                logger.Info("Status do cliente não atualizado, pertence a uma classe sem conexão");
                            }
                            else if (dados.ExecuteCommand(currentCustomer.codigo, true) == 1)
                            {
                                logger.Info("Status do cliente atualizado com sucesso");
                            }
                            else
                            {
                                logger.Info("Status do cliente não foi atualizado no banco AET");
                            }
                        }
                        catch (Exception ex)
                        {
                            // Clearing the status makes SyncAllAsync see a blank result and retry
                            // this customer.
                            this.customerStatus = "";
                            logger.Error(ex.AppendExceptionDetails("Erro ao atualizar Situacao do Cliente"));
                        }
                    }
                    /// Vai atualizar o status do cliente no AET caso tenha "INACTIVE" no Provedor
                    else if (returnedStatus.ToUpper() == "INACTIVE")
                    {
                        currentCustomer.situacao_provedor = false;
                        try
                        {
                            if (currentCustomer.id_classe_cliente == "-1") //Não atualiza status de clientes da classe sem conexão
                            {
                                logger.Info("Status do cliente não atualizado, pertence a uma classe sem conexão");
                            }
                            else if (dados.ExecuteCommand(currentCustomer.codigo, false) == 1)
                            {
                                logger.Info("Status do cliente atualizado com sucesso");
                            }
                            else
                            {
                                logger.Info("Status do cliente não foi atualizado no banco AET");
                            }
                        }
                        catch (Exception ex)
                        {
                            // Clearing the status makes SyncAllAsync see a blank result and retry
                            // this customer.
                            this.customerStatus = "";
                            logger.Error(ex.AppendExceptionDetails("Erro ao atualizar Situacao do Cliente"));
                        }
                    }
                }
            }
            else
            {
                // Caso o Token esteja sem informação, a tentativa de obtê-lo deu erro,
                // então registra a mensagem e lança a exceção.
                this.customerStatus = "";
                string errorMessage = "Token não contem valor valido ";
                logger.Error(errorMessage);
                // The catch in SyncAllAsync handles this and retries the same customer.
                throw new Exception(errorMessage);
            }

            logger.Trace("Fim obtencao do Token");

            return this.customerStatus;
        }

        //O objetivo desse método é obter o Token no provedor.
        private async Task<string> RequestTokenAsync()
        {
            // 1. Inicia uma nova requisição Http
            using (HttpClient httpClient = new HttpClient())
            {
                // 2. Adiciona a URL que será requerida
                httpClient.BaseAddress = new Uri(Cliente_Saldo.Properties.Settings.Default.UrlProvedor);
                // BaseAddress ends in a slash, so this relative path is appended after v2. A
                // leading slash would replace the whole path.
                string uriBase = "TOKEN_REQUEST_PATH";

                // 3. Monta o dicionario a ser usado na requisição, isto são (PARAMETROS NECESSARIOS)
                Dictionary<string, string> formContentToken = new Dictionary<string, string>();

                formContentToken["id_group"] = "YOUR_GROUP_ID";
                formContentToken["token"] = "YOUR_API_TOKEN";
                formContentToken["FIELD_3_NAME"] = "FIELD_3_VALUE";
                formContentToken["FIELD_4_NAME"] = "FIELD_4_VALUE";

                // 4. Monta a requisição POST (com a URL que será requerida 'uriBase' e os 'PARAMETROS NECESSARIOS')
                HttpResponseMessage response = await httpClient.PostAsync(uriBase, new FormUrlEncodedContent(formContentToken));

                // 5. Obtem o resultado da requisição
                // The body is returned whatever the HTTP status code, so error responses also
                // reach the JSON parsing in CheckCustomerStatusAsync.
                return await response.Content.ReadAsStringAsync();
            }
        }

        //O objetivo desse método é enviar o Token e o CNPJ/CPF para
        //consultar o Cliente no provedor.
        private async Task<string> RequestStatusAsync(string token, string cpfCnpj)
        {
            // 1. Inicia uma nova requisição Http
            using (HttpClient httpClient = new HttpClient())
            {
                // 2. Adiciona a URL que será requerida
                httpClient.BaseAddress = new Uri(Cliente_Saldo.Properties.Settings.Default.UrlProvedor);
                string uriBase = "group/clients/request";

                // 3. Monta o dicionario a ser usado na requisição, isto são (PARAMETROS NECESSARIOS)
                Dictionary<string, string> formContentClientes = new Dictionary<string, string>();

                formContentClientes["id_group"] = "YOUR_GROUP_ID";
                formContentClientes["token"] = token;     
                formContentClientes["cpf_cnpj"] = cpfCnpj;

                // 5. Monta a requisição POST (com a URL que será requerida 'uriBase' e os 'PARAMETROS NECESSARIOS')
                HttpResponseMessage response = await httpClient.PostAsync(uriBase, new FormUrlEncodedContent(formContentClientes));

                // 6. Obtem o resultado da requisição
                // As with the token request, the body is returned regardless of the HTTP status
                // code.
                return await response.Content.ReadAsStringAsync();
            }
        }
    }
}
