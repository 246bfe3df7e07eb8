/*
 * Contract for entity services: add, edit, list by user and filter, fetch by id and build an
 * entity from a DTO. Implementations are disposable so they can release their connection.
 */
using System;
using System.Collections.Generic;

namespace Melbevex.Applications.Generic
{
    public interface IBaseService<Dto, Entity, FilterDto> : IDisposable
    {
        bool Add(Dto dto);

        bool Edit(Dto dto);

        List<Dto> GetAll(Guid usuarioId, FilterDto filterDto);

        Dto GetById(Guid id);

        Entity MontarEntidade(Dto dto);
    }
}
