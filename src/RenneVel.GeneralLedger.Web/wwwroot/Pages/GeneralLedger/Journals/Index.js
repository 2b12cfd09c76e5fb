// Lists the posted journals with their lines, filtered by date, account and branch.
$(function () {
    var branches = {};
    $('#BranchId option').each(function () { branches[this.value] = $(this).text(); });

    function load() {
        gl.run(gl.api('GET', '/journals' + gl.query('#ledgerFilter')), function (journals) {
            var $body = $('#journalsBody').empty();
            journals.forEach(function (j) {
                j.lines.forEach(function (l, i) {
                    $body.append($('<tr>').append(
                        $('<td>').text(i ? '' : gl.date(j.date)), $('<td>').text(i ? '' : (j.reference || '') + (j.description ? ' ' + j.description : '')),
                        $('<td>').text(i ? '' : j.source || ''), $('<td>').text(i ? '' : branches[j.branchId] || ''),
                        $('<td>').text(l.accountCode + ' ' + l.accountName),
                        $('<td class="text-end">').text(l.debit ? gl.money(l.debit) : ''), $('<td class="text-end">').text(l.credit ? gl.money(l.credit) : '')));
                });
            });
        });
    }

    $('#ledgerFilter').on('submit', function (e) { e.preventDefault(); load(); });
    gl.fillAccounts('#AccountId', null, '').then(load);
});
