using Melbevex.Domain.Generic;
using System;

namespace Melbevex.Domain.Entities.CategoriasDasLiteraturas
{
    /// <summary>
    /// Does not extend IEntity, and ContaId and Nome have public setters in addition to SetNome.
    /// </summary>
    public interface ICategoriaDaLiteratura
    {
        Guid ContaId { get; set; }
        string Nome { get; set; }

        void SetNome(string nome);
    }
}
