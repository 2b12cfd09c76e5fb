// Chart of accounts import: validates the workbook with the page's options and shows what it would do; Import applies it, Close parked deactivates the accounts it leaves out.
$(function () {
    var types = { 1: 'Asset', 2: 'Liability', 3: 'Equity', 4: 'Revenue', 5: 'Expense' };

    function form() {
        var data = new FormData();
        data.append('file', $('#coaImportFile')[0].files[0] || new Blob([]), 'accounts.xlsx');
        data.append('contraCodes', $('#coaContraCodes').val());
        data.append('parkUnmapped', $('#coaParkUnmapped').is(':checked'));
        data.append('roots', JSON.stringify($('#coaRootBody tr').toArray().map(function (tr) {
            var nature = $(tr).find('.coa-root-nature').val();
            return { code: $(tr).find('.coa-root-code').val().trim(), type: Number($(tr).find('.coa-root-type').val()), nature: nature ? Number(nature) : null };
        }).filter(function (r) { return r.code; })));
        return data;
    }

    async function send(url) {
        var response = await fetch(url, { method: 'POST', body: form() });
        var data = await response.json().catch(function () { return null; });
        if (!response.ok) {
            throw new Error(data && data.error ? data.error.message : response.status === 403 ? 'You are not allowed to do this.' : 'The request failed (' + response.status + ').');
        }
        return data;
    }

    // Fills a tab's body from its row template, one row per item; fill(row, item) sets the cells.
    function fill(body, template, items, fill) {
        var $body = $(body).empty();
        if (!items.length) {
            $body.append($($('#coaEmptyRowTemplate').html()).find('td').attr('colspan', 8).end());
        }
        items.forEach(function (item) {
            var $row = $($(template).html());
            fill($row, item);
            $body.append($row);
        });
    }

    function show(result) {
        $('#gl-message').attr('class', '').text('');
        $('#coaReport').removeClass('d-none');
        $('#coaReadyBadge').toggleClass('d-none', !result.ready);
        $('#coaBlockedBadge').toggleClass('d-none', result.ready);
        $('#btnCoaImport').prop('disabled', !result.ready);
        $('#btnCoaCloseParked').prop('disabled', !result.parked.length);
        ['RowsRead', 'RowsAccepted', 'RowsRejected', 'WillCreate', 'WillUpdate', 'WillKeep', 'RootCount', 'Levels'].forEach(function (name) {
            $('#coaSum' + name).text(result[name[0].toLowerCase() + name.substring(1)]);
        });
        $('#coaSumPostableWithChildren').text(result.postable);
        fill('#coaIssuesBody', '#coaIssueRowTemplate', result.issues, function ($row, i) {
            $row.find('.coa-issue-row').text(i.row || '');
            $row.find('.coa-issue-code').text(i.code);
            $row.find('.coa-issue-severity').text(i.severity).addClass(i.severity === 'Error' ? 'bg-danger' : 'bg-warning');
            $row.find('.coa-issue-message').text(i.message);
        });
        fill('#coaPreviewBody', '#coaPreviewRowTemplate', result.preview, function ($row, p) {
            $row.find('.coa-preview-previous-code').text(p.previousCode || '');
            $row.find('.coa-preview-relocated').toggleClass('d-none', !p.relocated);
            $row.find('.coa-preview-code').text(p.code);
            $row.find('.coa-preview-name').text(p.name);
            $row.find('.coa-preview-type').text(types[p.type] || '');
            $row.find('.coa-preview-nature').text(p.nature);
            $row.find(p.isPostable ? '.coa-preview-heading' : '.coa-preview-postable').remove();
            $row.find('.coa-preview-action').text(p.action);
        });
        fill('#coaRolesBody', '#coaRoleRowTemplate', result.roles, function ($row, r) {
            $row.find('.coa-role-name').text(r.role);
            $row.find('.coa-role-code').text(r.newCode);
            $row.find('.coa-role-current').text(r.currentCode || '');
            $row.find('.coa-role-status').text(r.severity).addClass(r.severity === 'Change' ? 'bg-warning' : 'bg-success');
        });
        fill('#coaRelocationsBody', '#coaRelocationRowTemplate', result.relocations, function ($row, r) {
            $row.find('.coa-relocation-previous').text(r.previousCode);
            $row.find('.coa-relocation-code').text(r.code);
            $row.find('.coa-relocation-name').text(r.name);
            $row.find('.coa-relocation-role').text(r.role || '');
        });
        fill('#coaParkedBody', '#coaParkedRowTemplate', result.parked, function ($row, p) {
            $row.find('.coa-parked-code').text(p.code);
            $row.find('.coa-parked-name').text(p.name);
            $row.find('.coa-parked-reason').text(p.reason);
        });
    }

    $('#btnAddRootMapping').on('click', function () { $('#coaRootBody').append($('#coaRootRowTemplate').html()); });
    $('#coaRootBody').on('click', '.coa-root-remove', function (e) { e.preventDefault(); $(this).closest('tr').remove(); });
    $('#btnCoaTemplate').on('click', function (e) { e.preventDefault(); location.href = coaTemplateUrl; });
    $('#btnCoaValidate').on('click', function () { gl.run(send(coaImportValidateUrl), show); });
    $('#btnCoaImport').on('click', function () {
        gl.run(send(coaImportRunUrl), function (result) {
            show(result);
            $('#btnCoaImport').prop('disabled', true);
            gl.message('The chart of accounts was imported: ' + result.willCreate + ' created, ' + result.willUpdate + ' updated.', true);
        });
    });
    $('#btnCoaCloseParked').on('click', function () {
        gl.run(send(coaCloseParkedUrl), function (result) { gl.message(result.closed + ' parked accounts were closed.', true); });
    });
});
