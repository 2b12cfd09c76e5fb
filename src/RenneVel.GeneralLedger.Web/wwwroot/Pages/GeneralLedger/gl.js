// Helpers shared by the General Ledger page scripts: calls to the HTTP API, messages and account lists.
window.gl = {
    api: async function (method, url, body) {
        var response = await fetch('/api/general-ledger' + url, {
            method: method,
            headers: body === undefined ? {} : { 'Content-Type': 'application/json' },
            body: body === undefined ? undefined : (body instanceof FormData ? body : JSON.stringify(body))
        });
        var text = await response.text();
        var data = text ? JSON.parse(text) : null;
        if (!response.ok) {
            throw new Error(data && data.error ? data.error.message : response.status === 403 ? 'You are not allowed to do this.' : 'The request failed (' + response.status + ').');
        }
        return data;
    },
    upload: function (url, form) {
        return fetch('/api/general-ledger' + url, { method: 'POST', body: new FormData(form) }).then(async function (response) {
            var data = await response.json().catch(function () { return null; });
            if (!response.ok) {
                throw new Error(data && data.error ? data.error.message : 'The request failed (' + response.status + ').');
            }
            return data;
        });
    },
    message: function (text, ok) {
        $('#gl-message').attr('class', 'alert ' + (ok ? 'alert-success' : 'alert-danger')).text(text);
    },
    run: function (promise, done) {
        return promise.then(done).catch(function (e) { gl.message(e.message, false); });
    },
    query: function (form) {
        return gl.params(gl.values(form));
    },
    // The query string of the values that are set; empty, null and undefined ones are left out.
    params: function (values) {
        var set = Object.keys(values).filter(function (k) { return values[k] !== '' && values[k] !== null && values[k] !== undefined; });
        return set.length ? '?' + $.param(set.map(function (k) { return { name: k, value: values[k] }; })) : '';
    },
    // Loads a modal page, shows its modal and runs its page scripts; "gl:saved" on the document tells the list to reload.
    openModal: async function (url) {
        var doc = new DOMParser().parseFromString(await (await fetch(url)).text(), 'text/html');
        var modal = doc.querySelector('.modal');
        var $host = $('#gl-modal-host');
        if (!$host.length) {
            $host = $('<div id="gl-modal-host"></div>').appendTo('body');
        }
        $host.empty().append(modal.closest('form') || modal);
        for (var script of doc.querySelectorAll('script[src^="/Pages/"]')) {
            await $.ajax({ url: script.getAttribute('src'), dataType: 'script', cache: true });
        }
        bootstrap.Modal.getOrCreateInstance($host.find('.modal')[0]).show();
    },
    // Fills a select with the cash/bank accounts.
    fillCashBank: async function (select, selected) {
        var $select = $(select).empty().append('<option value=""></option>');
        (await gl.api('GET', '/cash-bank')).forEach(function (c) {
            $select.append($('<option>').val(c.id).text(c.code + ' ' + c.englishName));
        });
        $select.val(selected || '');
    },
    // Sends a modal's input; success closes the modal, a failure shows its message in the error field.
    save: function (method, url, input, modal, errorField) {
        gl.api(method, url, input)
            .then(function () { gl.closeModal(modal); })
            .catch(function (e) { $(errorField).text(e.message); });
    },
    // Creates (no id) or updates (an id) with a modal's input.
    saveById: function (url, id, input, modal, errorField) {
        gl.save(id ? 'PUT' : 'POST', url + (id ? '/' + id : ''), input, modal, errorField);
    },
    // The named fields of a form as an object; empty fields are null.
    values: function (form) {
        var values = {};
        $(form).serializeArray().forEach(function (f) { values[f.name] = f.value === '' ? null : f.value; });
        return values;
    },
    // Posts fields to a page handler with the form's antiforgery token; a 204 closes the modal, else the page's errors show.
    postPage: function (url, fields, modal, errorField) {
        fields.__RequestVerificationToken = $(modal).closest('form').find('[name=__RequestVerificationToken]').val();
        $.post(url, fields).then(function (html, status, xhr) {
            if (xhr.status === 204) {
                gl.closeModal(modal);
            } else {
                $(errorField).text($('<div>').html(html).find('.gl-errors').text().trim() || 'The changes were not saved.');
            }
        }, function (xhr) { $(errorField).text(xhr.status === 403 || xhr.status === 405 ? 'You are not allowed to do this.' : 'The request failed (' + xhr.status + ').'); });
    },
    closeModal: function (modal) {
        bootstrap.Modal.getOrCreateInstance($(modal)[0]).hide();
        $(document).trigger('gl:saved');
    },
    money: function (value) {
        return (Number(value) || 0).toFixed(2);
    },
    date: function (value) {
        return value ? String(value).substring(0, 10) : '';
    },
    fillAccounts: async function (select, selected, filter) {
        var result = await gl.api('GET', '/accounts' + (filter === undefined ? '?activeFilter=Active&onlyLeaf=true' : filter));
        var $select = $(select).empty().append('<option value=""></option>');
        result.items.forEach(function (a) {
            $select.append($('<option>').val(a.id).text(a.code + ' ' + a.name));
        });
        if (selected) {
            $select.val(selected);
        }
        return result.items;
    }
};
