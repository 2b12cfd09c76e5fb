// Trial balance: opening, movement and closing debits and credits per account for the period, level and branch chosen.
$(function () {
    var columns = ['accountCode', 'accountName', 'openingDebit', 'openingCredit', 'movementDebit', 'movementCredit', 'closingDebit', 'closingCredit'];
    var titles = ['Code', 'Account', 'Opening debit', 'Opening credit', 'Movement debit', 'Movement credit', 'Closing debit', 'Closing credit'];
    var last = null;

    function query() {
        var values = { from: $('#dateFrom').val(), to: $('#dateTo').val(), branch: $('#branchFilter').val(), level: $('#levelFilter').val(), showZeroRows: $('#showZeroRows').is(':checked') };
        return gl.params(values);
    }

    function load() {
        if (!$('#dateTo').val()) {
            gl.message('Enter the end date.', false);
            return;
        }
        gl.run(gl.api('GET', '/reports/trial-balance' + query()), function (result) {
            $('#gl-message').attr('class', '').text('');
            last = result;
            var $table = $('#trialBalanceTable').empty();
            $table.append($('<thead>').append($('<tr>').append(titles.map(function (t, i) { return $(i > 1 ? '<th class="text-end">' : '<th>').text(t); }))));
            var $body = $('<tbody>').appendTo($table);
            result.items.forEach(function (row) {
                $body.append($('<tr>').toggleClass('trial-balance-heading', row.isHeading).append(columns.map(function (c, i) {
                    return i > 1 ? $('<td class="text-end">').text(gl.money(row[c])) : $('<td>').text(row[c]);
                })));
            });
            $('#truncatedNote').toggleClass('d-none', !result.truncated);
            ['OpeningDebits', 'OpeningCredits', 'MovementDebits', 'MovementCredits', 'ClosingDebits', 'ClosingCredits'].forEach(function (name, i) {
                $('#total' + name).text(gl.money(result.totals[columns[i + 2]]));
            });
            $('#totalsRow').show();
        });
    }

    $('#btnSearch').on('click', load);
    $('#btnClear').on('click', function () {
        $('#dateFrom, #dateTo, #branchFilter').val('');
        $('#levelFilter').val('5');
        $('#showZeroRows').prop('checked', false);
    });
    $('#btnExport').on('click', function () {
        if (!last) {
            gl.message('Search first, then export.', false);
            return;
        }
        var csv = [titles].concat(last.items.map(function (row) { return columns.map(function (c) { return row[c]; }); }))
            .map(function (cells) { return cells.map(function (v) { return '"' + String(v).replace(/"/g, '""') + '"'; }).join(','); }).join('\r\n');
        $('<a download="trial-balance.csv">').attr('href', URL.createObjectURL(new Blob([csv], { type: 'text/csv' })))[0].click();
    });
    $('#dateTo').val(new Date().toISOString().substring(0, 10));
});
