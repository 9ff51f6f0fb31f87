-- Esquema do banco AET que o NQgSynchro lê e grava.
CREATE TABLE versao_banco (
    versao varchar(50) NOT NULL
);

INSERT INTO versao_banco (versao) VALUES ('AET 6.0');

CREATE TABLE cliente (
    codigo integer PRIMARY KEY,
    nome varchar(100) NOT NULL,
    cnpj_cpf varchar(18),
    id_classe_cliente integer,
    situacao_provedor boolean NOT NULL DEFAULT false
);
