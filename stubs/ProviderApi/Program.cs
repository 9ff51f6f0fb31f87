// Stand-in da API do provedor, que é código de fora e não está disponível aqui.
// Responde às duas requisições que BalanceSynchronizer envia:
//   POST {base}/TOKEN_REQUEST_PATH      -> {"accessToken": novo token aleatório, guardado}
//   POST {base}/group/clients/request   (token, cpf_cnpj) -> {"message", "status"}
// O status vem do arquivo de dados (linhas "cpf_cnpj ACTIVE|INACTIVE"); um cpf_cnpj desconhecido
// recebe NOT_FOUND e um token não emitido aqui recebe ERRO.
// Uso: dotnet run --project stubs/ProviderApi -- [porta=5080] [arquivo=clientes.txt]
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Text.Json;
using System.Web;

var porta = args.Length > 0 ? int.Parse(args[0]) : 5080;
var arquivo = args.Length > 1 ? args[1] : Path.Combine(AppContext.BaseDirectory, "clientes.txt");

var situacoes = new Dictionary<string, string>();
foreach (var linha in File.ReadAllLines(arquivo))
{
    var partes = linha.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
    if (partes.Length == 2)
    {
        situacoes[partes[0]] = partes[1];
    }
}

var tokensEmitidos = new HashSet<string>();
var listener = new HttpListener();
listener.Prefixes.Add("http://127.0.0.1:" + porta + "/");
listener.Start();
Console.WriteLine("Provedor stand-in em http://127.0.0.1:" + porta + "/api/v2/ com " + situacoes.Count + " clientes");

while (true)
{
    var contexto = listener.GetContext();
    object resposta;
    string corpo;
    using (var leitor = new StreamReader(contexto.Request.InputStream, Encoding.UTF8))
    {
        corpo = leitor.ReadToEnd();
    }
    var campos = HttpUtility.ParseQueryString(corpo);
    var caminho = contexto.Request.Url.AbsolutePath;

    if (contexto.Request.HttpMethod == "POST" && caminho == "/api/v2/TOKEN_REQUEST_PATH")
    {
        var token = Guid.NewGuid().ToString("N");
        tokensEmitidos.Add(token);
        resposta = new { accessToken = token };
    }
    else if (contexto.Request.HttpMethod == "POST" && caminho == "/api/v2/group/clients/request")
    {
        var token = campos["token"];
        var cpfCnpj = campos["cpf_cnpj"] ?? "";
        if (token == null || !tokensEmitidos.Contains(token))
        {
            resposta = new { message = "INVALID_TOKEN", status = "ERRO: token invalido" };
        }
        else if (situacoes.TryGetValue(cpfCnpj, out var situacao))
        {
            resposta = new { message = "SUCCESS", status = situacao };
        }
        else
        {
            resposta = new { message = "NOT_FOUND", status = "NOT_FOUND" };
        }
    }
    else
    {
        contexto.Response.StatusCode = 404;
        resposta = new { message = "NOT_FOUND", status = "ERRO: caminho desconhecido" };
    }

    var bytes = Encoding.UTF8.GetBytes(JsonSerializer.Serialize(resposta));
    contexto.Response.ContentType = "application/json";
    contexto.Response.OutputStream.Write(bytes, 0, bytes.Length);
    contexto.Response.Close();
    Console.WriteLine(caminho + " " + campos["cpf_cnpj"]);
}
