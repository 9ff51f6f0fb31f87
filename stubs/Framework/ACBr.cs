// Stand-in da verificação de licença do fabricante (Framework.ACBr), que não está disponível.
// Sempre recusa: Status_Servico devolve false, e nenhuma chave, data ou ajuste faz passar.
namespace Framework
{
    public class ACBr
    {
        public bool Status_Servico(string nomeProcesso)
        {
            return false;
        }
    }
}
