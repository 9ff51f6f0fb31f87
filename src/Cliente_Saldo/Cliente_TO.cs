/*
 * Data holder for one customer row. LoadClients fills only codigo, nome, cnpj_cpf and
 * id_classe_cliente from each row, so the other members keep their defaults (null, or false for
 * situacao_provedor).
 */
namespace Cliente_Saldo
{
    public class Cliente_TO
    {
        public string codigo { get; set; }

        public string nome;

        public string cnpj_cpf;

        public string logradouro { get; set; }

        public string complemento { get; set; }

        public string numero { get; set; }

        public string bairro { get; set; }

        public string cidade { get; set; }

        public string telefone { get; set; }

        public string observacao { get; set; }

        public string situacao_credito;

        public bool situacao_provedor;

        public string id_classe_cliente;
    }
}
