/*
 * Fluent builder for Agendamento. Each With method stores one value and returns the same builder
 * so that calls can be chained. Build passes every stored value by position to the Agendamento
 * constructor. Values that are never set keep their defaults, such as Guid.Empty for ids and
 * DateTime.MinValue for DataDoAgendamento.
 */
using Melbevex.Domain.Generic;
using System;

namespace Melbevex.Domain.Entities.Agendamentos.Builder
{
    public class AgendamentoBuilder : IBaseBuilder<Agendamento>
    {
        /// <summary>
        /// Private setters mean these values change only through the With methods.
        /// </summary>
        public Guid ContaId { get; private set; }        
        public DateTime DataDeCadastro { get; private set; }
        public DateTime? DataDeExclusao { get; private set; }
        public DateTime DataDoAgendamento { get; private set; }
        public bool? Excluido { get; private set; }
        public Guid Id { get; private set; }
        public Guid PrescritorId { get; private set; }
        public bool Sync { get; private set; }
        public Guid? UsuarioDeCadastroId { get; private set; }
        public Guid? UsuarioDeExclusaoId { get; private set; }
        public Guid UsuarioId { get; private set; }
        public Guid? VisitaId { get; private set; }
        public DateTime? DataDeAlteracao { get; private set; }

        /// <summary>
        /// The argument order mirrors the constructor's parameters. If either side is reordered,
        /// values of the same type, such as the Guid ids, are swapped without a compile error. Each
        /// call creates a new instance from the current values.
        /// </summary>
        public Agendamento Build()
        {
            return new Agendamento(Id,ContaId,DataDeCadastro,DataDoAgendamento,PrescritorId,Sync,UsuarioId,VisitaId,UsuarioDeCadastroId, UsuarioDeExclusaoId,DataDeExclusao,Excluido,DataDeAlteracao);
        }

        public AgendamentoBuilder WithContaId(Guid contaId)
        {
            ContaId = contaId;
            return this;
        }

        public AgendamentoBuilder WithDataDeCadastro(DateTime dataDeCadastro)
        {
            DataDeCadastro = dataDeCadastro;
            return this;
        }

        /// <summary>
        /// Null stays null, because this builder does not stamp the current time.
        /// </summary>
        public AgendamentoBuilder WithDataDeAlteracao(DateTime? dataDeAlteracao)
        {
            DataDeAlteracao = dataDeAlteracao;
            return this;
        }

        public AgendamentoBuilder WithDataDeExclusao(DateTime? dataDeExclusao)
        {
            DataDeExclusao = dataDeExclusao;
            return this;
        }

        public AgendamentoBuilder WithDataDoAgendamento(DateTime dataDoAgendamento)
        {
            DataDoAgendamento = dataDoAgendamento;
            return this;
        }

        /// <summary>
        /// A null argument derives the flag from DataDeExclusao, so WithDataDeExclusao must be
        /// called first. WithDataDeExclusao(date).WithExcluido(null) gives true, while the reverse
        /// order gives false. If this method is never called, Excluido stays null.
        /// </summary>
        public AgendamentoBuilder WithExcluido(bool? excluido)
        {
            Excluido = excluido ?? DataDeExclusao != null;
            return this;
        }

        public AgendamentoBuilder WithId(Guid id)
        {
            Id = id;
            return this;
        }

        public AgendamentoBuilder WithPrescritorId(Guid prescritorId)
        {
            PrescritorId = prescritorId;
            return this;
        }

        public AgendamentoBuilder WithSync(bool sync)
        {
            Sync = sync;
            return this;
        }

        public AgendamentoBuilder WithUsuarioDeCadastroId(Guid? usuarioDeCadastroId)
        {
            UsuarioDeCadastroId = usuarioDeCadastroId;
            return this;
        }
        public AgendamentoBuilder WithUsuarioDeExclusaoId(Guid? usuarioDeExclusaoId)
        {
            UsuarioDeExclusaoId = usuarioDeExclusaoId;
            return this;
        }

        public AgendamentoBuilder WithUsuarioId(Guid usuarioId)
        {
            UsuarioId = usuarioId;
            return this;
        }

        /// <summary>
        /// Null leaves the built record with no linked Visita.
        /// </summary>
        public AgendamentoBuilder WithVisitaId(Guid? visitaId)
        {
            VisitaId = visitaId;
            return this;
        }
    }
}
