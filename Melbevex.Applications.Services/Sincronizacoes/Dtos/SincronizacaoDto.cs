/*
 * Carries one synchronization payload: entity lists per kind, the account, user, configuration and
 * states, and a success flag with error text. Literatures travel as LiteraturaDto rather than as
 * entities.
 */
using Melbevex.Domain.Entities.Agendamentos;
using Melbevex.Domain.Entities.CategoriasDasLiteraturas;
using Melbevex.Domain.Entities.Configuracoes;
using Melbevex.Domain.Entities.Contas;
using Melbevex.Domain.Entities.Enderecos;
using Melbevex.Domain.Entities.Estados;
using Melbevex.Domain.Entities.HorariosPrescritores;
using Melbevex.Domain.Entities.Prescritores;
using Melbevex.Domain.Entities.Telefones;
using Melbevex.Domain.Entities.TipoDeObservacoes;
using Melbevex.Domain.Entities.Usuarios;
using Melbevex.Domain.Entities.Vendas;
using Melbevex.Domain.Entities.Visitas;
using Melbevex.Applications.Services.Literaturas.Dtos;
using System;
using System.Collections.Generic;

namespace Melbevex.Applications.Services.Sincronizacoes.Dtos
{
    public class SincronizacaoDto
    {
        public List<Agendamento> Agendamentos { get; set; }
        public List<CategoriaDaLiteratura> CategoriaDasLiteraturas { get; set; }
        public Configuracao Configuracao { get; set; }
        public Conta Conta { get; set; }
        /// <summary>
        /// Phones, addresses and best-hours records use the same entity types that
        /// PrescritorServices returns from its GetXParaSync methods.
        /// </summary>
        public List<Endereco> Enderecos { get; set; }
        public string Erro { get; set; }
        public List<Estado> Estados { get; set; }
        public List<LiteraturaDto> Literaturas { get; set; }
        public List<HorarioPrescritor> MelhoresHorarios { get; set; }
        /// <summary>
        /// Its type matches PrescritorServices.AddOrEditAll, which takes a List of Prescritor.
        /// </summary>
        public List<Prescritor> Prescritores { get; set; }
        public bool Sucesso { get; set; }
        public List<Telefone> Telefones { get; set; }
        public List<TipoDeObservacao> TiposDeObservacoes { get; set; }
        public Usuario Usuario { get; set; }
        /// <summary>
        /// The id is carried alongside the full Usuario object.
        /// </summary>
        public Guid UsuarioId { get; set; }
        public List<Venda> Vendas { get; set; }
        public List<Visita> Visitas { get; set; }
    }
}
