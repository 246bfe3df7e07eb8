/*
 * Minimal shape for lookup items: an identifier and a description text.
 */
using System;
namespace Melbevex.Applications.Generic
{
    public interface IBaseValueObjectDto
    {
        Guid Id { get; set; }
        string Descricao { get; set; }
    }
}
