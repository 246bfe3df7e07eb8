/*
 * Contract for literature items that are linked to a Usuario and optionally to a category.
 */
using Melbevex.Domain.Entities.CategoriasDasLiteraturas;
using Melbevex.Domain.Entities.Usuarios;
using Melbevex.Domain.Generic;
using System;


namespace Melbevex.Domain.Entities.Literaturas
{
    public interface ILiteratura: IEntity
    {
        string CaminhoDaLiteratura { get;  }
        /// <summary>
        /// Nullable, and unlike the other members it can be set publicly as well as through
        /// SetCategoriaDaLiteraturaId. Null means no category.
        /// </summary>
        Guid? CategoriaDaLiteraturaId { get; set; }
        string Extensao { get; }
        Guid? Hash { get; }
        string Nome { get; }
        string NomeComExtensao { get;  }
        Guid UsuarioId { get; }

        void SetCaminhoDaLiteratura(string caminhoDaLiteratura);
        void SetCategoriaDaLiteraturaId(Guid? categoriaDaLiteraturaId);      
        void SetExtensao(string extensao);
        void SetHash(Guid? hash);
        void SetNomeComExtensao(string nomeComExtensao);
    }
}
