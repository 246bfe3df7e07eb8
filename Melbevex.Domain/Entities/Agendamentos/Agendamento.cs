/*
 * Scheduling record stored through sqlite-net. AgendamentoBuilder collects the values and calls
 * the full constructor, and the empty constructor lets sqlite-net create instances when it reads
 * rows. Foreign-key Guids link each record to a Conta, a Prescritor and a Usuario, and optionally
 * to a Visita. The OneToOne properties hold the related objects once they are loaded. Audit
 * setters such as SetId and SetExcluido are called here but not declared here, so they come from
 * AbstractBaseEntity.
 */
using Melbevex.Domain.Entities.Contas;
using Melbevex.Domain.Entities.Prescritores;
using Melbevex.Domain.Entities.Usuarios;
using Melbevex.Domain.Entities.Visitas;
using Melbevex.Domain.Generic;
using System;
using SQLite;
using SQLiteNetExtensions.Attributes;

namespace Melbevex.Domain.Entities.Agendamentos
{
    public class Agendamento : AbstractBaseEntity, IAgendamento
    {
        /// <summary>
        /// Only the Guid keys are assigned here, so Prescritor and Visita stay null until they are
        /// set or loaded.
        /// </summary>
        public Agendamento(Guid id, Guid contaId, DateTime dataDeCadastro, DateTime dataDoAgendamento, Guid prescritorId, bool sync, Guid usuarioId, Guid? visitaId, Guid? usuarioDeCadastroId, Guid? usuarioDeExclusaoId, DateTime? dataDeExclusao, bool? excluido, DateTime? dataDeAlteracao)
        {
            SetId(id);
            SetContaId(contaId);        
            SetDataDeCadastro(dataDeCadastro);
            SetDataDoAgendamento(dataDoAgendamento);
            SetPrescritorId(prescritorId);
            SetSync(sync);
            SetUsuarioId(usuarioId);
            SetVisitaId(visitaId); 
            SetUsuarioDeCadastroId(usuarioDeCadastroId);
            SetUsuarioDeExclusaoId(usuarioDeExclusaoId);
            SetExcluido(excluido);
            SetDataDeExclusao(dataDeExclusao);
            SetDataDeAlteracao(dataDeAlteracao);

        }

        public Agendamento()
        {
        }

        [ForeignKey(typeof(Conta))]
        public Guid ContaId { get; set; }      
        public DateTime DataDoAgendamento { get; set; }
        /// <summary>
        /// sqlite-net-extensions treats this relationship property as something other than a
        /// column, and PrescritorId holds the stored link.
        /// </summary>
        [OneToOne]
        public Prescritor Prescritor { get; set; }
        [ForeignKey(typeof(Prescritor))]
        public Guid PrescritorId { get; set; }
        public bool Sync { get; set; }       
        [ForeignKey(typeof(Usuario))]
        public Guid UsuarioId { get; set; }
        [OneToOne]
        public Visita Visita { get; set; }
        /// <summary>
        /// Null means the record is not linked to any Visita.
        /// </summary>
        [ForeignKey(typeof(Visita))]
        public Guid? VisitaId { get; set; }

        public void SetContaId(Guid contaId)
        {
            ContaId = contaId;
        }
    
        public void SetDataDoAgendamento(DateTime dataDoAgendamento)
        {
            DataDoAgendamento = dataDoAgendamento;
        }

        /// <summary>
        /// Keeps PrescritorId in step with the object. Passing null clears Prescritor but leaves
        /// the earlier PrescritorId in place: an id set before a call to SetPrescritor(null)
        /// survives it.
        /// </summary>
        public void SetPrescritor(Prescritor prescritor)
        {
            Prescritor = prescritor;
            if(prescritor != null)
            {
                PrescritorId = prescritor.Id;
            }
        }

        public void SetPrescritorId(Guid prescritorId)
        {
            PrescritorId = prescritorId;
        }
    
        public void SetSync(bool sync)
        {
            Sync = sync;
        }

        public void SetUsuarioId(Guid usuarioId)
        {
            UsuarioId = usuarioId;
        }
      
        public void SetVisitaId(Guid? visitaId)
        {
            VisitaId = visitaId;
        }
    }
}
